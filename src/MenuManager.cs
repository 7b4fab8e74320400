/*
 * Drives the game's menu and HUD layer as one singleton component, switching full-screen
 * CanvasGroups on and off and keeping on-screen counters in step with data from DataManager,
 * GameManager, PlayersManager and other managers. Counter properties such as CountDown, GameTimer,
 * KillCount, CrownCount and CoinCount store their value and redraw their labels, adding DOTween
 * pulses, in the same setter. Init must run first: it loads saved skin, gold and coin values,
 * closes every overlay, builds the skin store cells and opens the main menu. From there the play
 * buttons lead to the pre-game canvas, the revive, death and end-game canvases close out a match,
 * and the two store panels share the selected skin index and a remembered sku and cell. Many open
 * methods also replace known English label text with fixed Chinese strings at runtime, and several
 * calls go to a native Android activity through AndroidJavaClass.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using System;
using System.Linq;

/// <summary>
/// The Singleton base provides the shared Instance accessor, and the IManager interface is
/// implemented through the public Init method below.
/// </summary>
public class MenuManager : Singleton<MenuManager>, IManager
{
    public CanvasGroup menuCanvas;
    public GameObject loader;
    public CanvasGroup loaderCanvas;
    public InputField displayField;
    public CanvasGroup preGameCanvas;
    public CanvasGroup inGameCanvas;
    public CanvasGroup endGameCanvas;
    public CanvasGroup playerDiesInstantCanvas;

    public Text countDownText;
    public Text inGameTimerText;
    public Text endGameHeader;
    public Text playerDiesInstantHeader;
    public Text killCountText;
    public Text endKillText;
    public Text playerDiesInstantEndKillText;
    public Text kingText;
    public Text crownCountText;
    public Text coinCountText;
    public Text playerDiesInstantRankText;
    public Text playerLevelText;
    public Text totalWinCountText;

    public Image endGameIcon;
    public Image rankFiller;

    public GameObject tipObject;
    public GameObject lightBulp;
    public GameObject timerObject;
    public GameObject kingDisplayerObject;
    public Image vibrateButtonImage;

    [Header("Settings")]
    public GameObject settingsPanel;

    [Header("Play Button")]
    public Button playButton;
    public GameObject playButtonTextObject;
    public GameObject playButtonLockImageObject;

    [Header("Rewarded Buttons")]
    public Button endGameRewarded;
    public Button playerDiesRewarded;
    public GameObject endGameNoads;
    public GameObject playerDiesNoads;
    public GameObject disqualifyNoads;
    /// <summary>
    /// The main and shadow image arrays are recoloured together by ChangeEndGameCoinEarnedTexts,
    /// the shadow images taking a darker shade of the same colour.
    /// </summary>
    public Image[] rewardedButtonMainImages;
    public Image[] rewardedButtonShadowImages;
    /// <summary>
    /// Must hold at least three colours, because ChangeEndGameCoinEarnedTexts reads indices 0, 1
    /// and 2 depending on the reward multiplier.
    /// </summary>
    public Color[] rewardedButtonColors;

    public List<Text> endGameCoinEarnedTexts = new List<Text>();
    public List<Text> endGameRewardedMultiplierText = new List<Text>();

    /// <summary>
    /// Buttons that SetButtons wires to the press-and-release scale animation.
    /// </summary>
    public List<Button> buttons = new List<Button>();

    [Space(15)]
    [SerializeField] int countDown;
    [SerializeField] int gameTimer;
    [SerializeField] int killCount;
    [SerializeField] int crownCount;

    public Text joinedText;
    [SerializeField] int joinedDisplayCount;

    [SerializeField] int coinCount;

    [Header("Arena Shrinking")]
    public Transform arenaShrinkingDisplay;
    public Text arenaShrinkingText;
    /// <summary>
    /// Latch that makes the arena shrinking display hide only once when the timer reaches zero; it
    /// is cleared again whenever a new countdown of 10 or more begins.
    /// </summary>
    bool setBack;
    /// <summary>
    /// Captured from the display's local position in Init.
    /// </summary>
    public Vector3 arenaShrinkingDefaultPos;
    [SerializeField] int arenaShrinkingTimer;

    [Header("Store")]
    public int storeCurrentIndex;
    public Button colorPaletButton;
    public Image colorPaletImage;
    public Button rewardedButton;
    public Image rewardedImage;
    public GameObject notificationPanel;

    public GameObject doubleCoinPanel;
    public Text doubleCoinPanelText;

    public GameObject notifyBubble;
    public Image notificationImage;


    //store panel
    public GameObject storeInfoHolder;
    public GameObject storeRewardedButton;
    public Image storeSpinnerImage;
    public Text storeDisplayText;
    public Image storeSlider;
    public Text storeSliderOwnNeedText;


    [Header("Alternative Store")]
    public GameObject store2InfoPanelHolder;
    public GameObject storeInfoPanel;
    public Image store2SpinnerIcon;
    public Text store2SpinnerDisplayText;
    public Image store2SpinnerSliderFiller;
    public Text store2SpinnerSliderDisplayText;
    public Button store2RewardedButton;
    public Image store2RewardedImage;
    public GameObject storeAlternatePanel;
    public GameObject cellPrefab;
    public Transform storeCellHolder;
    /// <summary>
    /// Cell holder position recorded when the alternate store opens, so closing the store can put
    /// the scrolled list back where it started.
    /// </summary>
    public Vector3 cellHolderDefaultPos;
    public List<Button> store2CoinButtons = new List<Button>();
    public List<Text> store2CoinText = new List<Text>();
    /// <summary>
    /// Sku and cell of the skin last shown by OpenStore2Panel; the rewarded, try and buy handlers
    /// act on these two fields, so OpenStore2Panel has to run before any of them.
    /// </summary>
    public string store2ButtonParamSku;
    public Cell store2ButtonParamCell;
    public Image store2SkinsSliderFill;
    public Text store2SkinsSliderText;
    public GameObject store2InfoDisplay;
    public GameObject buyButtonOnly;
    public GameObject buyTryButtonsTogether;
    public GameObject tryButtonOnly;
    public GameObject store2NotifyBubble;
    public Transform store2InfoPop;

    [Header("ZENTETRA Settings")]
    public bool isZENTETRASettingsOpen;
    public GameObject zentetraSettingsPanel;
    public InputField zentetraOpponentInput;
    public InputField zentetraAggressiveInput;
    public InputField zentetraDefaultInput;
    public InputField zentetraAggresive2Input;
    public InputField gjgjCenterInput;


    [Header("Promo")]
    public GameObject vipPromobutton;
    public GameObject noAdsButton;
    public GameObject vipIndicator;

    public CanvasGroup promoCanvas;
    public GameObject promoRenderer;
    /// <summary>
    /// False while the promo canvas is shown and true after it is closed.
    /// </summary>
    public bool waitingPromo;
    public Text promoText;

    [Header("Daily Bonus")]
    public bool showDailyBonus;
    public CanvasGroup dailyBonusBackground;
    public GameObject dailyBonusPopUp;

    [Header("Level Up")]
    public bool showLevelUp;
    public CanvasGroup levelUpHolder;
    public Text levelUpText;

    [Header("Tournament")]
    public CanvasGroup tournamentCanvas;

    public CanvasGroup tournamentRewardPopUp;
    public Text tournamentRewardCoinText;

    [Header("Revive")]
    public CanvasGroup reviveCanvas;
    public GameObject revivePanel;
    public Image reviveFiller;
    public GameObject reviveWatchLaterButton;
    public GameObject reviveNoadsButton;
    /// <summary>
    /// Killer text and rank kept from OpenReviveCanvas so the close button can open the death
    /// screen with the same values after the timer is stopped.
    /// </summary>
    public string sentStringRef;
    public int rankRef;

    [Header("Rage")]
    public Image rageFiller;
    public GameObject rageDisplay;
    public Image rageInside;
    public Color rageOnColor;
    public Color rageOffColor;

    [Header("android rate us")]
    public CanvasGroup rateUsCanvas;
    public GameObject rateUsPoPUp;

    [Header("Disqualify")]
    public CanvasGroup disqualifyCanvas;

    [Header("Joy Stick")]
    public bool showJoy;
    public GameObject joyHolder;
    public GameObject joyOut;
    public GameObject joyMid;
    EventSystem Events;

    /// <summary>
    /// Setting a new value pulses the label: it first snaps to scale 1 over 0.05 seconds, then
    /// grows to 1.35 for non-zero values or only to 1.05 for zero. Positive values are shown as
    /// digits, while zero or less resets the scale and shows a fixed start text.
    /// </summary>
    public int CountDown
    {
        get
        {
            return countDown;
        }

        set
        {
            // Both pulse branches compare against the stored value before it is overwritten, so
            // setting the same number twice animates nothing.
            if(countDown != value && value != 0)
            {
                countDownText.transform.DOScale(1f, 0.05f).SetEase(Ease.Linear).OnComplete(delegate
                {
                    countDownText.transform.DOScale(1.35f, 0.5f).SetEase(Ease.OutExpo);
                });
            }

            if(countDown != value && value == 0)
            {
                countDownText.transform.DOScale(1f, 0.05f).SetEase(Ease.Linear).OnComplete(delegate
                {
                    countDownText.transform.DOScale(1.05f, 0.5f).SetEase(Ease.OutExpo);
                });
            }

            countDown = value;

            if(value > 0)
            {
                countDownText.text = countDown.ToString();
            }
            else
            {
                countDownText.transform.localScale = Vector3.one;
                countDownText.text = "开始!";
            }
            
        }
    }

    /// <summary>
    /// Formats seconds as a clock: exactly 60 shows "01:00", values above 9 show "00:" plus the
    /// number in white, and 9 or less show "00:0" plus the digit in red, so 7 becomes "00:07". Any
    /// change to a value under 10 also pulses the label up to 1.3 scale.
    /// </summary>
    public int GameTimer
    {
        get
        {
            return gameTimer;
        }

        set
        {
            if (gameTimer != value && value < 10)
            {
                inGameTimerText.transform.DOScale(1f, 0.05f).SetEase(Ease.Linear).OnComplete(delegate
                {
                    inGameTimerText.transform.DOScale(1.3f, 0.5f).SetEase(Ease.OutExpo);
                });
            }

            gameTimer = value;

            if (value == 60)
            {
                inGameTimerText.text = "01:00";
                inGameTimerText.color = Color.white;
            }
            else if (value > 9)
            {
                // Resetting the scale here clears any leftover pulse size once the timer is back
                // in the two-digit range.
                inGameTimerText.transform.localScale = Vector3.one;
                inGameTimerText.text = "00:" + gameTimer.ToString();
                inGameTimerText.color = Color.white;
            }
            else
            {
                inGameTimerText.color = Color.red;
                inGameTimerText.text = "00:0" + gameTimer.ToString();
            }
        }
    }

    /// <summary>
    /// Writes the same localized "kill_count" label and number to the in-game, end-game and
    /// instant-death texts, so every screen shows the current count without further refresh calls.
    /// </summary>
    public int KillCount
    {
        get
        {
            return killCount;
        }

        set
        {
            killCount = value;
            killCountText.text = LocalizationManager.Instance.GetLocalizedString("kill_count") + " : " + value.ToString();
            endKillText.text = LocalizationManager.Instance.GetLocalizedString("kill_count") + " : " + value.ToString();
            playerDiesInstantEndKillText.text = LocalizationManager.Instance.GetLocalizedString("kill_count") + " : " + value.ToString();
        }
    }

    /// <summary>
    /// Values of 1000 or more are divided by 1000 and shown with the "N" format plus "K", which
    /// uses the current culture's default two decimals, so 1500 shows as "1.50K"; smaller values
    /// show as plain digits.
    /// </summary>
    public int CrownCount
    {
        get
        {
            return crownCount;
        }

        set
        {
            crownCount = value;

            if(value >= 1000)
            {
                crownCountText.text = ((float)value / 1000).ToString("N") + "K";
            }
            else
            {
                crownCountText.text = value.ToString();
            }
            
        }
    }

    /// <summary>
    /// Shows which lobby slot just filled. Values 0 to 9 read the player at that index from
    /// PlayersManager and show it 1-based, so 3 shows the fourth player's name; 10 shows the
    /// localized lobby-full text; any other value leaves "N/A".
    /// </summary>
    public int JoinedDisplayCount
    {
        get
        {
            return joinedDisplayCount;
        }

        set
        {
            joinedDisplayCount = value;

            string setString = "N/A";
            
            if(value < 10)
            {
                // The player object may lack a Spinner component, in which case the name falls
                // back to "N/A".
                Spinner spinner = PlayersManager.Instance.players[value].GetComponent<Spinner>();
                string playerName = spinner == null ? "N/A" : spinner._name;
                setString = string.Format(LocalizationManager.Instance.GetLocalizedString("joined"), value + 1, playerName);
            }

            if (value == 10)
            {
                setString = LocalizationManager.Instance.GetLocalizedString("lobby_full");
            }

            // The localized strings are then checked for their English wording and swapped for
            // fixed Chinese text, so these replacements only take effect when the lookup returned
            // English.
            if(setString.Contains("Lobby Full"))
            {
                setString = "准备完成";
            }

            if(setString.Contains("joined"))
            {
                setString = setString.Replace("joined", "加入");
            }

            joinedText.text = setString;
        }
    }

    /// <summary>
    /// The K format starts at 10000 here, not 1000 as for crowns, and uses one decimal: 12345
    /// becomes "12.3K" while 9999 stays "9999".
    /// </summary>
    public int CoinCount
    {
        get
        {
            return coinCount;
        }

        set
        {
            coinCount = value;
            if (value >= 10000)
            {
                coinCountText.text = ((float)value / 1000).ToString("N1") + "K";
            }
            else
            {
                coinCountText.text = value.ToString();
            }
        }
    }

    /// <summary>
    /// Shows the arena shrinking display whenever a new value of at least 10 arrives, rewrites the
    /// label with the number in large yellow text on every set, and hides the display the first
    /// time the value reaches zero.
    /// </summary>
    public int ArenaShrinkingTimer
    {
        get
        {
            return arenaShrinkingTimer;
        }

        set
        {
            // Only values of 10 or more reopen the display, so a countdown that starts below 10
            // never makes it visible.
            if (value != 0 && value != arenaShrinkingTimer && value >= 10)
            {
                setBack = false;
                arenaShrinkingDisplay.gameObject.SetActive(true);
            }

            arenaShrinkingTimer = value;

            arenaShrinkingText.text = string.Format(LocalizationManager.Instance.GetLocalizedString("arena_shrinking") + " \n" +
                "<size=70><color=yellow>{0}</color></size>", value.ToString());

            // With setBack set, further zeros do nothing until a new countdown of 10 or more
            // clears the latch, e.g. 15 shows it, 0 hides it, a second 0 is ignored.
            if (value == 0 && !setBack)
            {
                arenaShrinkingDisplay.gameObject.SetActive(false);
                setBack = true;
            }
        }
    }

    /// <summary>
    /// Coroutine started from Init that waits one second before opening the daily bonus popup.
    /// </summary>
    public IEnumerator DailyBonusEnum()
    {
        yield return new WaitForSeconds(1);

        OpenDailyBonusPanel();
    }

    //起始页面更新
    public void Init()
    {
        Debug.Log("MenuManager+===========Init01");
        // The tournament canvas stays open only when the current match was started as a
        // tournament.
        if (!TournamentManager.Instance.isTournamentMatch)
        {
            CloseTournamentCanvas();
        }

        //BuyNoAds 无广告按钮设为非必须
        noAdsButton.SetActive(false);

        // The VIP promo button and the VIP indicator follow the saved VIP flag together.
        vipPromobutton.SetActive(DataManager.Instance.GetIsVIP());
        vipIndicator.SetActive(DataManager.Instance.GetIsVIP());

        arenaShrinkingDefaultPos = arenaShrinkingDisplay.localPosition;

        ChangeKingName("N/A");
        
        // Setting the properties rather than the fields also refreshes their labels.
        KillCount = 0;
        displayField.text = "玩家名字";
        
        storeCurrentIndex = DataManager.Instance.GetSkinID();
        // The crown counter is loaded from the saved gold amount.
        CrownCount = DataManager.Instance.GetGold();
        CoinCount = DataManager.Instance.GetCoinCount();

        OpenMainMenu();
        ClosePlayerDiesInstantCanvas();
        ClosePreGameCanvas();
        CloseEndGameCanvas();
        CloseInGameCanvas();
        CloseZENTETRASettings();
        CloseDailyBonusPanel();
        CloseLevelUpPanel();
        CloseReviveCanvas();
        CloseTournamentRewardPopUp();
        CloseRateUsPanel();
        CloseDisqualifyPanel();
        ShowJoyInGame(false);

        // ShowStorePanel also sets the play button lock from the saved skin, so a saved skin that
        // is not owned starts with play disabled.
        ShowStorePanel(DataManager.Instance.GetSkinID());
        ColorPaletteButonStateCheck(DataManager.Instance.GetSkinID());

        Debug.Log("MenuManager+===========Init03");
        //display total win count
        if(DataManager.Instance.GetTotalWinCount() >= 1000)
        {
            totalWinCountText.text = ((float)DataManager.Instance.GetTotalWinCount() / 1000).ToString("N") + "K";
        }
        else
        {
            totalWinCountText.text = DataManager.Instance.GetTotalWinCount().ToString();
        }

        // Rebuilds the alternate store's cells from scratch each time Init runs.
        SetSkinsStore();

        //show daily bonus
        if(DataManager.Instance.GetIsVIP() && showDailyBonus)
        {
            StartCoroutine(DailyBonusEnum());
        }

        if (showLevelUp)
        {
            OpenLevelUpPanel(DataManager.Instance.GetPlayerLevel());
        }
        // Runs last so the label replacements apply after the panels above have been opened or
        // closed.
        China();
        
    }

    /// <summary>
    /// Fills every coin-earned label with the localized "earned" format and every multiplier label
    /// with "x" plus the multiplier, then colours the rewarded buttons: 2 uses colour 0, 3 uses
    /// colour 2, 5 uses colour 1 and any other multiplier falls back to colour 0. Afterwards it
    /// swaps known English labels in the end-game canvas and calls the Android activity's
    /// showInters method.
    /// </summary>
    public void ChangeEndGameCoinEarnedTexts(int coins, int rewardedMulti)
    {
        Debug.Log("MenuManager+===========ChangeEndGameCoinEarnedTexts");
        foreach(Text t in endGameCoinEarnedTexts)
        {
            t.text = string.Format(LocalizationManager.Instance.GetLocalizedString("earned"), coins.ToString());
        }

        foreach(Text t in endGameRewardedMultiplierText)
        {
            t.text = "x" + rewardedMulti.ToString();
        }

        Color setColor = rewardedButtonColors[0];

        switch (rewardedMulti)
        {
            case 2:
                setColor = rewardedButtonColors[0];
                break;
            case 3:
                setColor = rewardedButtonColors[2];
                break;
            case 5:
                setColor = rewardedButtonColors[1];
                break;
            default:
                setColor = rewardedButtonColors[0];
                break;
        }

        foreach(Image i in rewardedButtonMainImages)
        {
            i.color = setColor;
        }

        foreach (Image i in rewardedButtonShadowImages)
        {
            // Shadow images take the chosen colour passed through DarkColor with an amount of 20.
            i.color = DORDETEC.Solvovan.DarkColor(setColor, 20);
        }
        //结束页面2
        Text[] texts = endGameCanvas.gameObject.GetComponentsInChildren<Text>();
        for (int i = 0; i < texts.Length; i++)
        {
            Debug.Log(texts[i].text + "+++++++++++++_________");
            if("Continue" == texts[i].text)
            {
                texts[i].text = "继续";
            }
            if(texts[i].text.Contains("earned"))
            {
                texts[i].text = texts[i].text.Replace("earned", "金币");
            }
            
        }
        // This loop only logs button names.
        Button[] buttons = endGameCanvas.gameObject.GetComponentsInChildren<Button>(true);
        foreach(Button b in buttons)
        {
            Debug.Log(b.name + "++++++++++");
        }
        using AndroidJavaClass jc = new AndroidJavaClass("com.asc.sdk.test.MainActivity");

        using AndroidJavaObject currentActivity = jc.CallStatic<AndroidJavaObject>("GetInstance");

        currentActivity.Call("showInters");
    }

    /// <summary>
    /// Adds a click listener to each listed button that plays OnClickButtonAnimation with the
    /// button's current x scale. Each call adds another listener, so calling it twice makes each
    /// press start the animation twice.
    /// </summary>
    public void SetButtons()
    {
        Debug.Log("MenuManager+===========SetButtons");
        foreach (Button button in buttons)
        {
            button.onClick.AddListener(delegate {
    
                // The scale is read when the click happens, not when the listener is added.
                OnClickButtonAnimation(button.transform, button.transform.localScale.x);
            });
        }
    }

    //加载菜单
    public void OpenLoader()
    {
        Debug.Log("MenuManager+===========OpenLoader");
        loader.SetActive(true);
        loaderCanvas.alpha = 1;
    }

    //关闭加载菜单
    public void CloseLoader()
    {
        Debug.Log("MenuManager+===========CloseLoader");
        loaderCanvas.alpha = 0;
        loader.SetActive(false);
    }

    //打开设置菜单
    public void OnSettingsButtonPressed()
    {
        Debug.Log("MenuManager+===========OnSettingsButtonPressed");
        Debug.Log(EventSystem.current.currentSelectedGameObject.name + "+++++++");
        Debug.LogError("sjsj");
        // Toggles the panel based on whether it is active in the hierarchy, so a panel whose
        // parent is inactive counts as closed and is set active.
        if (!settingsPanel.activeInHierarchy)
        {
            settingsPanel.SetActive(true);
        }
        else
        {
            settingsPanel.SetActive(false);
        }
    }

    //关闭设置菜单
    public void OnSettingsPanelExitButtonPressed()
    {
        Debug.Log("MenuManager+===========OnSettingsPanelExitButtonPressed");
        Debug.LogError("false");
        settingsPanel.SetActive(false);
    }

    //开始按钮按下
    public void OnPlayButtonPressed()
    {
        Debug.Log("MenuManager+===========OnPlayButtonPressed");
        TournamentManager.Instance.isTournamentMatch = false;
        ProgressManager.Instance.canReviveInGame = true;
        AdsManager.Instance.showRevive = false;

        CloseMainMenu();
        GameManager.Instance.gameState = GameManager.GameState.inPreGame;
        GameManager.Instance.Spawn();
        OpenPreGameCanvas();
        using AndroidJavaClass jc = new AndroidJavaClass("com.asc.sdk.test.MainActivity");

        using AndroidJavaObject currentActivity = jc.CallStatic<AndroidJavaObject>("GetInstance");

        currentActivity.Call("close_unity");

    }

    /// <summary>
    /// Same start sequence as the normal play button but with the tournament flag set and no
    /// Android call.
    /// </summary>
    public void OnTournamentPlayButtonPressed()
    {
        Debug.Log("MenuManager+===========OnTournamentPlayButtonPressed");

        TournamentManager.Instance.isTournamentMatch = true;
        ProgressManager.Instance.canReviveInGame = true;
        AdsManager.Instance.showRevive = false;
        // The round index is only logged.
        int roundIndex = 5 - TournamentManager.Instance.current.round;
        Debug.Log("#### Round : " + roundIndex);
        // Counts participation once per tournament: the saved participated flag stops later
        // presses from incrementing participatedCount again.
        if(!DataManager.Instance.GetCurrentTournamentData().participated)
        {
            TournamentManager.Instance.participatedCount++;
            DataManager.Instance.SetTournamentData(participated: true, participatedCount: TournamentManager.Instance.participatedCount);
        }
        
        CloseMainMenu();
        GameManager.Instance.gameState = GameManager.GameState.inPreGame;
        GameManager.Instance.Spawn();
        OpenPreGameCanvas();
    }

    //游戏中菜单关闭
    public void CloseInGameCanvas()
    {
        Debug.Log("MenuManager+===========CloseInGameCanvas");
        inGameCanvas.alpha = 0;
        inGameCanvas.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reopens the HUD after a revive without touching the timer, king display or label text that
    /// OpenInGameCanvas handles.
    /// </summary>
    public void OpenInGameCanvasAfterRevive()
    {
        Debug.Log("MenuManager+===========OpenInGameCanvasAFterRevive");
        inGameCanvas.gameObject.SetActive(true);
        RageAnimationStop();
        inGameCanvas.alpha = 1;
    }

    //游戏中菜单打开
    public void OpenInGameCanvas()
    {
        Debug.Log("MenuManager+===========OpenInGameCanvas");
        inGameCanvas.gameObject.SetActive(true);
        rageDisplay.SetActive(SettingsManager.Instance.rageOn);
        RageAnimationStop();
        if (GameManager.Instance.gameMode == GameManager.GameMode.BattleRoyale)
        {
            timerObject.SetActive(false);
            kingDisplayerObject.SetActive(false);
        }
        inGameCanvas.alpha = 1;

        Text[] texts = inGameCanvas.gameObject.GetComponentsInChildren<Text>(true);

        foreach(Text t in texts)
        {
            Debug.Log(t.text + "+++++++()()()***********");
            if(t.text.Contains("Kill"))
            {
                t.text = t.text.Replace("Kill", "淘汰");
            }
        }
    }

    //打开游戏中菜单前
    public void OpenPreGameCanvas()
    {
        Debug.Log("MenuManager+===========OpenPreGameCanvas");
        preGameCanvas.gameObject.SetActive(true);
        if (GameManager.Instance.gameMode == GameManager.GameMode.BattleRoyale)
        {
            tipObject.transform.GetChild(0).GetComponent<Text>().text = LocalizationManager.Instance.GetLocalizedString("pre_game_tip");
        }
        tipObject.SetActive(true);
        lightBulp.transform.DOPunchRotation(new Vector3(0, 0, 45), 1, 5, 1).SetEase(Ease.OutCirc);
        preGameCanvas.alpha = 1;
        GameManager.Instance.CountDown();

        Text[] texts = preGameCanvas.gameObject.GetComponentsInChildren<Text>(true);

        for (int i = 0; i < texts.Length; i++)
        {
            Debug.Log(texts[i].text + "===============+++++++++");
            // A label containing "Knock" is replaced as a whole, while "joined" is replaced only
            // as a substring so the player name and slot number stay.
            if (texts[i].text.Contains("Knock"))
            {
                texts[i].text = "把其它陀螺赶出竞技场!";
            }
            if ("Drag to move" == texts[i].text)
            {
                texts[i].text = "拖拽移动";
            }
            if (texts[i].text.Contains("joined"))
            {
                texts[i].text = texts[i].text.Replace("joined", "加入");
            }
        }
    }

    /// <summary>
    /// Reuses the pre-game canvas for a respawn, keeping the tip hidden and without starting a
    /// countdown.
    /// </summary>
    public void OpenReSpawnCanvas()
    {
        Debug.Log("MenuManager+===========OpenReSpawnCanvas");
        preGameCanvas.gameObject.SetActive(true);
        tipObject.SetActive(false);
        preGameCanvas.alpha = 1;
    }

    public void CloseReSpawnCanvas()
    {
        Debug.Log("MenuManager+===========CloseReSpawnCanvas");
        preGameCanvas.alpha = 0;
        tipObject.SetActive(false);
        preGameCanvas.gameObject.SetActive(false);
    }

    //打开游戏结束菜单
    public void OpenEndGameCanvas()
    {
        Debug.Log("MenuManager+===========OpenEndGameCanvas");
        endGameCanvas.gameObject.SetActive(true);
        endGameRewarded.gameObject.SetActive(true);
        endGameNoads.SetActive(false);
        endGameCanvas.alpha = 1;
    }
    //关闭游戏结束菜单
    public void CloseEndGameCanvas()
    {
        Debug.Log("MenuManager+===========CloseEndGameCanvas");
        endGameCanvas.alpha = 0;
        endGameCanvas.gameObject.SetActive(false);
    }

    //关闭开始菜单
    public void ClosePreGameCanvas()
    {
        Debug.Log("MenuManager+===========ClosePreGameCanvas");
        preGameCanvas.alpha = 0;
        tipObject.SetActive(false);
        preGameCanvas.gameObject.SetActive(false);
    }

    /// <summary>
    /// Refreshes the vibrate icon from the saved setting each time the menu opens.
    /// </summary>
    public void OpenMainMenu()
    {
        Debug.Log("MenuManager+===========OpenMainMenu");
        menuCanvas.gameObject.SetActive(true);
        SetVibrateButtonImage(DataManager.Instance.GetVibrateOn());
        menuCanvas.alpha = 1;
    }

    /// <summary>
    /// Also closes the settings, notification and double-coin panels, so none of them remain open
    /// under the game.
    /// </summary>
    public void CloseMainMenu()
    {
        Debug.Log("MenuManager+===========CloseMainMenu");
        menuCanvas.alpha = 0;
        CloseZENTETRASettings();
        CloseNotificationPanel();
        CloseDoubleCoinInfoPanel();
        menuCanvas.gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds the winner header from a fixed line plus "#1" and the name in yellow, and picks the
    /// crown sprite when the winner is the local player's object, otherwise the sword sprite, both
    /// loaded from Resources.
    /// </summary>
    public void SetEndGameHeader(string setName, GameObject winner)
    {
        Debug.Log("MenuManager+===========SetEndGameHeader");
        string str = string.Format("获得胜利" +
                "\n#1 <color=yellow>{0}</color>", setName);

        if(winner == PlayersManager.Instance.currentPlayer)
        {
            endGameIcon.sprite = Resources.Load<Sprite>("crown");
        }
        else
        {
            endGameIcon.sprite = Resources.Load<Sprite>("sword");
        }
        endGameHeader.text = str;
    }

    /// <summary>
    /// Advances the saved colour index by one and wraps to zero past the end of the stage colour
    /// list: with 5 colours, index 4 becomes 5, and since 6 is more than 5 it wraps to 0.
    /// </summary>
    public void OnColorChange()
    {
        Debug.Log("MenuManager+===========OnColorChange");
        int setIndex = DataManager.Instance.playerData.colorIndex;

        setIndex++;

        setIndex = (setIndex + 1) <= GameManager.Instance.palet.stageColorsList.Count ? setIndex : 0;

        DataManager.Instance.SetColorIndex(setIndex);

        GameManager.Instance.ChangePlayerColor(setIndex);
    }

    /// <summary>
    /// Steps to the previous skin with wrap-around, saves it, refreshes the store panel and palette
    /// button, and respawns the preview player.
    /// </summary>
    public void OnLeftArrowPressed()
    {
        Debug.Log("MenuManager+===========OnLeftArrowPressed");
        PlayersManager.Instance.Reset();

        storeCurrentIndex = DataManager.Instance.GetSkinID();

        storeCurrentIndex--;

        // The check keeps any index of 0 or more; from 0 the decrement gives -1, -2 is below -1,
        // so the index wraps to the last prefab.
        storeCurrentIndex =(storeCurrentIndex - 1) >= -1 ? storeCurrentIndex : GameManager.Instance.spinnersPrefab.Count - 1;

        DataManager.Instance.SetSkinID(storeCurrentIndex);

        ShowStorePanel(storeCurrentIndex);
        ColorPaletteButonStateCheck(storeCurrentIndex);

        GameManager.Instance.SpawnPlayer(false, 1, 0);
    }

    /// <summary>
    /// Steps to the next skin with wrap-around, then saves, refreshes and respawns the preview as
    /// the left arrow does.
    /// </summary>
    public void OnRightArrowPressed()
    {
        Debug.Log("MenuManager+===========OnRightArrowPressed");
        PlayersManager.Instance.Reset();

        storeCurrentIndex = DataManager.Instance.GetSkinID();

        storeCurrentIndex++;

        // Keeps the index while it is below the prefab count: with 10 prefabs, index 9 becomes 10,
        // 11 exceeds 10, so it wraps to 0.
        storeCurrentIndex = (storeCurrentIndex + 1) <= GameManager.Instance.spinnersPrefab.Count ? storeCurrentIndex : 0;

        DataManager.Instance.SetSkinID(storeCurrentIndex);

        ShowStorePanel(storeCurrentIndex);
        ColorPaletteButonStateCheck(storeCurrentIndex);

        GameManager.Instance.SpawnPlayer(false, 1, 0);
    }

    /// <summary>
    /// Asks the market product at the given index for its display text, progress and icon through
    /// out parameters. Owned skins hide the info box; skins not yet owned show it with a short pop,
    /// the progress bar and text, and the rewarded button when the product is rewarded. The play
    /// button is locked whenever the skin is not owned.
    /// </summary>
    public void ShowStorePanel(int currentIndex)
    {
        Debug.Log("MenuManager+===========ShowStorePanel");
        float sliderAmount = 0;
        string sliderDisplay = " ";
        Sprite iconSprite;
        bool isNotSold;
        bool isRewarded;
        bool isCoinSpent;
        bool isCoin;

        string displayText = GameManager.Instance.spinnerMarketList.products[currentIndex].GetUIDisplay(out sliderAmount, out sliderDisplay, out iconSprite, 
            out isNotSold, out isRewarded, out isCoinSpent, out isCoin);

        if (isNotSold)
        {
            storeInfoHolder.SetActive(true);

            // The pop grows to 1.2 over 0.1 seconds and then, after a 0.1 second delay, settles
            // back to 1 over 0.2 seconds.
            storeInfoHolder.transform.DOScale(1.2f, 0.1f).SetRelative(false).SetEase(Ease.Linear).SetId("info_in");
            storeInfoHolder.transform.DOScale(1, 0.2f).SetRelative(false).SetEase(Ease.OutCubic).SetId("info_out").SetDelay(0.1f);

            storeDisplayText.text = displayText;

            storeSlider.fillAmount = sliderAmount;
            storeSliderOwnNeedText.text = sliderDisplay;
            storeSpinnerImage.sprite = iconSprite;

            // When no rewarded ad is ready, the icon takes its grandparent Image's colour and the
            // button is disabled.
            rewardedImage.color = AdsManager.Instance.IsRewardedReady() ? Color.white : rewardedImage.transform.parent.parent.GetComponent<Image>().color;
            rewardedButton.interactable = AdsManager.Instance.IsRewardedReady();

            if (isRewarded)
            {
                storeRewardedButton.SetActive(true);
            }
            else
            {
                storeRewardedButton.SetActive(false);
            }
        }
        else
        {
            storeInfoHolder.SetActive(false);
        }

        SetPlayButtonInteractive(!isNotSold);
    }

    /// <summary>
    /// The palette button is enabled, and its icon drawn white, only when the prefab's spinner root
    /// allows colour change; otherwise the icon takes its grandparent Image's colour.
    /// </summary>
    public void ColorPaletteButonStateCheck(int index)
    {
        Debug.Log("MenuManager+===========ColorPaletteButtonStateCheck");
        colorPaletImage.color = GameManager.Instance.spinnersPrefab[index].GetComponent<Spinner>().spinnerRoot.colorChange ? Color.white : colorPaletImage.transform.parent.parent.GetComponent<Image>().color;
        colorPaletButton.interactable = GameManager.Instance.spinnersPrefab[index].GetComponent<Spinner>().spinnerRoot.colorChange;
    }

    /// <summary>
    /// Enables both store rewarded buttons at once; RewardedButtonOffState below disables them and
    /// tints both icons with their grandparent Image colour.
    /// </summary>
    public void RewardedButtonOnState()
    {
        Debug.Log("MenuManager+===========RewardedButtonOnState");
        rewardedImage.color = Color.white;
        rewardedButton.interactable = true;

        store2RewardedImage.color = Color.white;
        store2RewardedButton.interactable = true;
    }

    public void RewardedButtonOffState()
    {
        Debug.Log("MenuManager+===========RewardedButtonOffState");
        rewardedImage.color = rewardedImage.transform.parent.parent.GetComponent<Image>().color;
        rewardedButton.interactable = false;

        store2RewardedImage.color = store2RewardedImage.transform.parent.parent.GetComponent<Image>().color;
        store2RewardedButton.interactable = false;
    }

    public void OnDoubleCoinRewardedButtonPressed()
    {
        Debug.Log("MenuManager+===========OnDoubleCoinRewardedButtonPressed");
        AdsManager.Instance.ShowRewarded(" ", true);
    }

    /// <summary>
    /// Disables the rewarded buttons before showing the ad, then passes the sku and cell that
    /// OpenStore2Panel stored.
    /// </summary>
    public void OnStore2RewardedButtonPressed()
    {
        Debug.Log("MenuManager+===========OnStore2RewardedButtonPressed");
        RewardedButtonOffState();
        AdsManager.Instance.ShowRewarded(store2ButtonParamSku, false, store2ButtonParamCell);
    }

    /// <summary>
    /// Same stored sku and cell as the store 2 rewarded button, with the last flag set and without
    /// disabling the buttons first.
    /// </summary>
    public void OnTrySkinRewardedButtonPressed()
    {
        Debug.Log("MenuManager+===========OnTrySkinRewardedButtonPressed");
        AdsManager.Instance.ShowRewarded(store2ButtonParamSku, false, store2ButtonParamCell, true);
    }

    /// <summary>
    /// Requests a rewarded ad for the store ID of the skin at storeCurrentIndex.
    /// </summary>
    public void OnRewardedStoreButtonPressed()
    {
        Debug.Log("MenuManager+===========OnRewardedStoreButtonPressed");
        RewardedButtonOffState();
        AdsManager.Instance.ShowRewarded(GameManager.Instance.spinnerMarketList.products[storeCurrentIndex].storeID);
    }

    /// <summary>
    /// Slides the king label's parent to local x 900 and back, 0.1 seconds each way through two
    /// yoyo loops, while the text is swapped.
    /// </summary>
    public void ChangeKingName(string s)
    {
        Debug.Log("MenuManager+===========ChangeKingName");
        kingText.transform.parent.DOLocalMoveX(900, 0.1f).SetLoops(2, LoopType.Yoyo);
        kingText.text = s;
    }

    /// <summary>
    /// Shows the instant-death screen with its rewarded button and the no-ads button hidden, fills
    /// the localized rank and killed-by lines, then replaces known English fragments in active
    /// labels with fixed Chinese text.
    /// </summary>
    public void OpenPlayerDiesInstantCanvas(string killer, string rank)
    {
        Debug.Log("MenuManager+===========OpenPlayerDiesInstantCanvas");
        playerDiesInstantCanvas.gameObject.SetActive(true);
        playerDiesRewarded.gameObject.SetActive(true);
        playerDiesNoads.SetActive(false);

        playerDiesInstantRankText.text = LocalizationManager.Instance.GetLocalizedString("rank") + " : " + rank;
        playerDiesInstantHeader.text = string.Format(LocalizationManager.Instance.GetLocalizedString("killed_by"), killer);

        playerDiesInstantCanvas.alpha = 1;

        Text[] texts = playerDiesInstantCanvas.gameObject.GetComponentsInChildren<Text>();

        for (int i = 0; i < texts.Length; i++)
        {
            if ("Continue" == texts[i].text)
            {
                texts[i].text = "继续";
            }
            if (texts[i].text.Contains("Rank"))
            {
                texts[i].text = texts[i].text.Replace("Rank", "排名");
            }
            // This matches a label in which "Kill" has already been replaced by the Chinese word,
            // so the rest of that phrase is swapped too.
            if(texts[i].text.Contains("淘汰ed by"))
            {
                texts[i].text = texts[i].text.Replace("淘汰ed by", "被击败人");
            }
            if(texts[i].text.Contains("earned"))
            {
                texts[i].text = texts[i].text.Replace("earned", "金币");
            }
            Debug.Log(texts[i].text + "+++++++++++++++++");
        }
    }

    public void ClosePlayerDiesInstantCanvas()
    {
        Debug.Log("MenuManager+===========ClosePlayerDiesInstantCnavas");
        playerDiesInstantCanvas.alpha = 0;
        playerDiesInstantCanvas.gameObject.SetActive(false);
    }

    /// <summary>
    /// Grows the transform to 1.1 times the given scale over 0.1 seconds and back over another 0.1
    /// seconds, e.g. 1 goes to 1.1 and back. The button stays non-interactable until the second
    /// tween completes, which blocks repeated presses during the 0.2 seconds.
    /// </summary>
    public void OnClickButtonAnimation(Transform t, float defaultScale)
    {
        Debug.Log("MenuManager+===========OnClickButtonAnimation");
        float setScale = defaultScale * 1.1f;
        t.gameObject.GetComponent<Button>().interactable = false;

        t.DOScale(setScale, 0.1f).SetEase(Ease.InSine).OnComplete(delegate 
        {
            t.DOScale(defaultScale, 0.1f).SetEase(Ease.InSine).OnComplete(delegate 
            {
                t.gameObject.GetComponent<Button>().interactable = true;
            });
        });
    }

    public void SetVibrateButtonImage(bool checkBool)
    {
        Debug.Log("MenuManager+===========SetVibrateButtonImage");
        // Both sprites are loaded from Resources by name; the off state also tints the icon with
        // its grandparent Image's colour.
        vibrateButtonImage.sprite = checkBool ? Resources.Load<Sprite>("vibrate_on") : Resources.Load<Sprite>("vibrate_off");
        vibrateButtonImage.color = checkBool ? Color.white : vibrateButtonImage.transform.parent.parent.GetComponent<Image>().color;
    }

    /// <summary>
    /// Flips the saved vibrate setting and applies it to the icon, the live GameManager flag and
    /// the saved data in that order.
    /// </summary>
    public void OnVibratebuttonPressed()
    {
        Debug.Log("MenuManager+===========OnVibratebuttonPressed");
        bool cachedBool = !DataManager.Instance.GetVibrateOn();
        SetVibrateButtonImage(cachedBool);

        GameManager.Instance.vibrateOn = cachedBool;
        DataManager.Instance.SetVibrateOn(cachedBool);
    }

    public void OnZENTETRAButtonPressed()
    {
        Debug.Log("MenuManager+===========OngZENTETRAButtonPressed");
        if (isZENTETRASettingsOpen)
        {
            CloseZENTETRASettings();
        }
        else
        {
            OpenZENTETRASettings();
        }
    }

    /// <summary>
    /// Copies the current SettingsManager counts into the input fields each time the panel opens.
    /// </summary>
    public void OpenZENTETRASettings()
    {
        Debug.Log("MenuManager+===========OpenZENTETRASettings");
        zentetraSettingsPanel.SetActive(true);
        isZENTETRASettingsOpen = true;
        zentetraOpponentInput.text = SettingsManager.Instance.oponnentCount.ToString();
        zentetraAggressiveInput.text = SettingsManager.Instance.aggresiveCount.ToString();
        zentetraDefaultInput.text = SettingsManager.Instance.defaultCount.ToString();
        zentetraAggresive2Input.text = SettingsManager.Instance.aggresive2Count.ToString();
        gjgjCenterInput.text = SettingsManager.Instance.centerCount.ToString();
    }

    public void CloseZENTETRASettings()
    {
        Debug.Log("MenuManager+===========CloseZENTETRASettings");
        isZENTETRASettingsOpen = false;
        zentetraSettingsPanel.SetActive(false);
    }

    /// <summary>
    /// Text that does not parse leaves parsed at 0, so an empty or invalid field sets the opponent
    /// count to zero. Unlike the AI count handlers, this one writes no dictionary entry.
    /// </summary>
    public void ChangeOpponentsCount(string value)
    {
        Debug.Log("MenuManager+===========ChangeOpponentsCount");
        int.TryParse(value, out int parsed);
        SettingsManager.Instance.oponnentCount = parsed;
    }

    /// <summary>
    /// The dictionary IDs used by these handlers are 0 for default, 1 for aggressive, 2 for the
    /// second aggressive type and 3 for center; failed parses store 0 in both places.
    /// </summary>
    public void ChangeAggressiveAICount(string value)
    {
        Debug.Log("MenuManager+===========ChangeAggressiveAICount");
        int.TryParse(value, out int parsed);
        SettingsManager.Instance.aggresiveCount = parsed;
        SettingsManager.Instance.SetDictionaryValueWithID(1, parsed);
    }

    public void ChangeDefaultAICount(string value)
    {
        Debug.Log("MenuManager+===========ChangeDefaultAICount");
        int.TryParse(value, out int parsed);
        SettingsManager.Instance.defaultCount = parsed;
        SettingsManager.Instance.SetDictionaryValueWithID(0, parsed);
    }

    public void ChangeAggresive2Count(string value)
    {
        Debug.Log("MenuManager+===========ChangeAggresive2Count");
        int.TryParse(value, out int parsed);
        SettingsManager.Instance.aggresive2Count = parsed;
        SettingsManager.Instance.SetDictionaryValueWithID(2, parsed);
    }

    public void ChangeCenterCount(string value)
    {
        Debug.Log("MenuManager+===========ChangeCenterCount");
        int.TryParse(value, out int parsed);
        SettingsManager.Instance.centerCount = parsed;
        SettingsManager.Instance.SetDictionaryValueWithID(3, parsed);
    }

    public void SetRankText(int playerLevel)
    {
        Debug.Log("MenuManager+===========SetRankText");
        // The level is drawn large above a fixed label on a second line.
        playerLevelText.text = string.Format("<size=75>{0}</size>\n等级", playerLevel.ToString());
    }

    public void SetRankFiller(float fill, float total)
    {
        Debug.Log("MenuManager+===========SetRankFiller");
        // The fill is the ratio of the two values, e.g. 30 of 120 gives 0.25.
        rankFiller.fillAmount = fill/total;
    }

    /// <summary>
    /// The lock image and the button text are always shown opposite each other.
    /// </summary>
    public void SetPlayButtonInteractive(bool state)
    {
        Debug.Log("MenuManager+===========SetPlayButtonInteractive");
        if (state)
        {
            playButton.interactable = true;
            playButtonTextObject.SetActive(true);
            playButtonLockImageObject.SetActive(false);
        }
        else
        {
            playButton.interactable = false;
            playButtonTextObject.SetActive(false);
            playButtonLockImageObject.SetActive(true);
        }
    }

    /// <summary>
    /// Slides the panel 1150 units right over 0.3 seconds after 0.1 seconds, then 1150 units back
    /// over 0.2 seconds after 1.5 seconds, and deactivates it when the second move completes. Both
    /// moves are relative, so the panel ends where it began.
    /// </summary>
    public void OpenDoubleCoinInfoPanel(int amount)
    {
        Debug.Log("MenuManager+===========OpenDoubleCoinInfoPanel");
        doubleCoinPanel.SetActive(true);
        doubleCoinPanelText.text = string.Format("<color=yellow>+{0}</color> 金币!", amount.ToString());

        doubleCoinPanel.transform.DOLocalMove(new Vector3(1150, 0, 0), 0.3f).SetRelative(true).SetEase(Ease.OutBack).SetId("double_coin").SetDelay(0.1f);
        doubleCoinPanel.transform.DOLocalMove(new Vector3(-1150, 0, 0), 0.2f).SetRelative(true).SetEase(Ease.Linear).SetId("double_coin_out").SetDelay(1.5f).OnComplete(delegate{
            CloseDoubleCoinInfoPanel();
        });
    }

    public void CloseDoubleCoinInfoPanel()
    {
        Debug.Log("MenuManager+===========CloseDoubleCoinInfoPanel");
        doubleCoinPanel.SetActive(false);
    }

    /// <summary>
    /// Fades the background in over 0.1 seconds and moves the popup up 1500 units with an
    /// overshoot; the connect handler moves it back down by the same amount.
    /// </summary>
    public void OpenDailyBonusPanel()
    {
        Debug.Log("MenuManager+===========OpenDailyBonusPanel");
        dailyBonusBackground.gameObject.SetActive(true);
        dailyBonusBackground.DOFade(1, 0.1f).SetEase(Ease.Linear);
        dailyBonusPopUp.transform.DOLocalMove(new Vector3(0, 1500, 0), 0.3f).SetRelative(true).SetEase(Ease.OutBack);
    }

    public void CloseDailyBonusPanel()
    {
        Debug.Log("MenuManager+===========CloseDailyBonusPanel");
        dailyBonusBackground.DOFade(0, 0.1f).SetEase(Ease.Linear);
        dailyBonusBackground.gameObject.SetActive(false);
    }

    /// <summary>
    /// Grants 1000 coins and saves them at once, clears showDailyBonus so Init will not reopen the
    /// popup, and closes the panel only after the popup has moved 1500 units down.
    /// </summary>
    public void OnDailyBonusConnectButtonPressed()
    {
        Debug.Log("MenuManager+===========OnDailyBonusConnectButtonPressed");
        showDailyBonus = false;
        CoinCount += 1000;
        DataManager.Instance.SetCoinCount(CoinCount);
        dailyBonusPopUp.transform.DOLocalMove(new Vector3(0, -1500, 0), 0.2f).SetRelative(true).SetEase(Ease.Linear).OnComplete(delegate
        {
            CloseDailyBonusPanel();
        });
    }

    /// <summary>
    /// Shows the unlock notification with the given icon, swaps its fixed English title, turns on
    /// both notify bubbles, then slides the panel 250 units down over 0.5 seconds and back up after
    /// a 2 second delay before deactivating it.
    /// </summary>
    public void OpenNotificationPanel(Sprite icon)
    {
        Debug.Log("MenuManager+===========OpenNotificationPanel");
        notificationPanel.SetActive(true);
        foreach(Text t in notificationPanel.GetComponentsInChildren<Text>())
        {
            Debug.Log(t.text + "=============(11)(11)(11)" + t.gameObject.name);
            if("New Skin Unlocked" == t.text)
            {
                t.text = "解锁新皮肤";
            }
        }
        store2NotifyBubble.SetActive(true);
        foreach(Text t in store2NotifyBubble.GetComponentsInChildren<Text>())
        {
            Debug.Log(t.text + "=============(22)(22)(22)" + t.gameObject.name);
        }
        notifyBubble.SetActive(true);
        foreach (Text t in notifyBubble.GetComponentsInChildren<Text>())
        {
            Debug.Log(t.text + "=============(33)(33)(33)" + t.gameObject.name);
        }
        notificationImage.sprite = icon;
        notificationPanel.transform.DOLocalMove(new Vector3(0, -250, 0), 0.5f).SetRelative(true).SetEase(Ease.OutCirc).SetId("notify").SetDelay(0.02f);
        notificationPanel.transform.DOLocalMove(new Vector3(0, 250, 0), 0.5f).SetRelative(true).SetEase(Ease.Linear).SetId("notify_back").SetDelay(2).OnComplete(delegate
        {
            CloseNotificationPanel();
        });
    }

    /// <summary>
    /// Selects the most recently unlocked skin: takes the last sku from the unlocked list, finds
    /// its product index, marks only that cell as selected and used, then saves, refreshes and
    /// respawns the preview. The unlocked list must not be empty, because Enumerable.Last throws on
    /// an empty sequence.
    /// </summary>
    public void OnNotificationButtonPressed()
    {
        Debug.Log("MenuManager+===========OnNotificationButtonPressed");
        if (store2NotifyBubble.activeInHierarchy)
        {
            store2NotifyBubble.SetActive(false);
        }

        string sku = DataManager.Instance.GetAllUnlockedSpinners().Last();
        int index = GameManager.Instance.spinnerMarketList.products.FindIndex(x => x.storeID == sku);

        // Every cell's selection indicator is cleared first so exactly the matching cell ends up
        // marked.
        foreach (Transform transf in storeCellHolder)
        {
            Cell cell = transf.gameObject.GetComponent<Cell>();
            cell.selectedIndicator.SetActive(false);
            if (cell.index == index)
            {
                cell.selectedIndicator.SetActive(true);
                DataManager.Instance.SetSpinnerSKUIsUsed(cell.skuID, true);
                if (cell.usedDisplay.activeInHierarchy)
                {
                    cell.usedDisplay.SetActive(false);
                }
            }
        }

        PlayersManager.Instance.Reset();

        storeCurrentIndex = index;

        DataManager.Instance.SetSkinID(storeCurrentIndex);

        ShowStorePanel(storeCurrentIndex);
        ColorPaletteButonStateCheck(storeCurrentIndex);

        GameManager.Instance.SpawnPlayer(false, 1, 0);
    }

    /// <summary>
    /// Renames the pressed button's label, hides the store notify bubble, records the cell holder
    /// position, refreshes the unlocked counter and slides the panel up 1450 units. It needs a
    /// currently selected object in the EventSystem.
    /// </summary>
    public void OpenAlternateStorePanel()
    {
        Debug.Log("MenuManager+===========OpenAlternateStorePanel");
        Debug.LogError(EventSystem.current.currentSelectedGameObject.transform.name);
        EventSystem.current.currentSelectedGameObject.GetComponentInChildren<Text>().text = "皮肤";
        if (store2NotifyBubble.activeInHierarchy)
        {
            store2NotifyBubble.SetActive(false);
        }

        cellHolderDefaultPos = storeCellHolder.position;
        UpdateSkinSlider();
        storeAlternatePanel.transform.DOLocalMove(new Vector3(0, 1450, 0), 0.5f).SetRelative(true).SetEase(Ease.OutExpo).SetId("store_panel_open");

        // The list includes inactive buttons, and in its order the entries at positions 1 to 7 are
        // hidden while the first is kept.
        Button[] buttons = storeAlternatePanel.GetComponentsInChildren<Button>(true);
        for (int i = 0; i < buttons.Length; i++)
        {
            if(i > 0 && i <= 7)
            {
                buttons[i].gameObject.SetActive(false);
            }
            Debug.Log(buttons[i].gameObject.name + "++++++++++*(1)(1)(1)(1)");
        }

        Text[] texts = storeAlternatePanel.GetComponentsInChildren<Text>(true);

        foreach(Text t in texts)
        {
            if(t.text == "OK")
            {
                t.text = "确定";
                Debug.Log(t.text + "-----------========");
            }
            if(t.text == "To Unlock")
            {
                t.text = "解锁";
            }
        }

    }

    /// <summary>
    /// The unlocked count is cast to float before dividing so 3 unlocked out of 12 gives 0.25
    /// instead of an integer result of 0, and the text shows "3/12".
    /// </summary>
    public void UpdateSkinSlider()
    {
        Debug.Log("MenuManager+===========UpdateSkinSlider");
        store2SkinsSliderFill.fillAmount = (float)DataManager.Instance.GetAllUnlockedSpinners().Count / GameManager.Instance.spinnerMarketList.products.Count;
        store2SkinsSliderText.text = DataManager.Instance.GetAllUnlockedSpinners().Count.ToString() + "/" + GameManager.Instance.spinnerMarketList.products.Count.ToString();
    }

    /// <summary>
    /// Closes the info popup, slides the panel back down by the same 1450 units used on open, and
    /// restores the cell holder to the position recorded then.
    /// </summary>
    public void CloseAlternateStorePanel()
    {
        Debug.Log("MenuManager+===========CloseAlternateStorePanel");
        CloseStore2Panel();
        storeAlternatePanel.transform.DOLocalMove(new Vector3(0, -1450, 0), 0.5f).SetRelative(true).SetEase(Ease.OutExpo).SetId("store_panel_close");
        storeCellHolder.position = cellHolderDefaultPos;
    }

    public void CloseNotificationPanel()
    {
        Debug.Log("MenuManager+===========CloseNotificationPanel");
        notificationPanel.SetActive(false);
    }

    /// <summary>
    /// Picks a random unlocked skin, using Random.Range with an exclusive upper bound so every list
    /// index can be drawn. With more than one unlocked skin it keeps drawing until the product
    /// index differs from the current one, then selects, saves and respawns exactly as the
    /// notification button does.
    /// </summary>
    public void RandomSkin()
    {
        Debug.Log("MenuManager+===========RandomSkin");
        int cachedRandom = UnityEngine.Random.Range(0, DataManager.Instance.GetAllUnlockedSpinners().Count);

        string randomSkinSKU = DataManager.Instance.GetAllUnlockedSpinners()[cachedRandom];

        int index = GameManager.Instance.spinnerMarketList.products.FindIndex(x => x.storeID == randomSkinSKU);

        //eğer zaten seçili olan tekrar random olmasın diye yapıldı
        if (DataManager.Instance.GetAllUnlockedSpinners().Count > 1)
        {
            // The loop ends only when some unlocked sku maps to a product index other than the
            // current one.
            while (storeCurrentIndex == index)
            {
                int cachedRandom2 = UnityEngine.Random.Range(0, DataManager.Instance.GetAllUnlockedSpinners().Count);
                string randomSkinSKU2 = DataManager.Instance.GetAllUnlockedSpinners()[cachedRandom2];

                index = GameManager.Instance.spinnerMarketList.products.FindIndex(x => x.storeID == randomSkinSKU2);
            }
        }

        foreach(Transform transf in storeCellHolder)
        {
            Cell cell = transf.gameObject.GetComponent<Cell>();
            cell.selectedIndicator.SetActive(false);
            if(cell.index == index)
            {
                cell.selectedIndicator.SetActive(true);
                DataManager.Instance.SetSpinnerSKUIsUsed(cell.skuID, true);
                if(cell.usedDisplay.activeInHierarchy)
                {
                    cell.usedDisplay.SetActive(false);
                }
            }
        }

        PlayersManager.Instance.Reset();

        storeCurrentIndex = index;

        DataManager.Instance.SetSkinID(storeCurrentIndex);

        ShowStorePanel(storeCurrentIndex);
        ColorPaletteButonStateCheck(storeCurrentIndex);

        GameManager.Instance.SpawnPlayer(false, 1, 0);
    }

    public void CloseStore2Panel()
    {
        Debug.Log("MenuManager+===========CloseStore2Panel");
        store2InfoPanelHolder.SetActive(false);
    }

    

    /// <summary>
    /// Fills the info popup from a cell's values and stores the sku and cell for the button
    /// handlers, then pops it from scale 1 to 1.2 and back over 0.1 seconds each. Coin skins show
    /// only the buy button and hide the info display; the rewarded button appears only for rewarded
    /// skins not bought with coins.
    /// </summary>
    public void OpenStore2Panel(Sprite _icon, string _displayString, float _sliderAmount, string _sliderDisplay, bool _isRewarded, string _skuID, Cell _thisCell, bool _isCoin)
    {
        Debug.Log("MenuManager+===========OpenStore2Panel");
        store2SpinnerIcon.sprite = _icon;
        store2SpinnerDisplayText.text = _displayString;
        store2SpinnerSliderFiller.fillAmount = _sliderAmount;
        store2SpinnerSliderDisplayText.text = _sliderDisplay;
        store2RewardedButton.gameObject.SetActive(_isRewarded && !_isCoin);
        store2ButtonParamSku = _skuID;
        store2ButtonParamCell = _thisCell;

        // The scale is reset before the pop so a popup closed mid-animation does not start from a
        // leftover size.
        store2InfoPop.localScale = Vector3.one;
        store2InfoPanelHolder.SetActive(true);

        store2InfoPop.DOScale(1.2f, 0.1f).SetRelative(false).SetEase(Ease.Linear);
        store2InfoPop.DOScale(1, 0.1f).SetRelative(false).SetEase(Ease.OutCubic).SetDelay(0.1f);

        store2InfoDisplay.SetActive(!_isCoin);
        buyButtonOnly.gameObject.SetActive(_isCoin);
        buyTryButtonsTogether.gameObject.SetActive(false);
        tryButtonOnly.gameObject.SetActive(false);

        if(_isCoin)
        {
            // Looks up the product by sku to get its coin price for the buy buttons.
            int need = GameManager.Instance.spinnerMarketList.products.Find(x => x.storeID == _skuID).need;
            ChangeStore2RewardedButtons(_displayString, need);
        }

        using AndroidJavaClass jc = new AndroidJavaClass("com.asc.sdk.test.MainActivity");

        // The rewarded visuals depend on the Android activity's static hasVideo result, queried
        // once for the colour and once for interactability.
        store2RewardedImage.color = jc.CallStatic<bool>("hasVideo") ? Color.white : store2RewardedImage.transform.parent.parent.GetComponent<Image>().color;
        store2RewardedButton.interactable = jc.CallStatic<bool>("hasVideo");
    }

    /// <summary>
    /// Sets the price text on every coin button and enables the buttons only when saved coins reach
    /// the price: with 800 coins and a price of 1000 the text takes its grandparent Image's colour
    /// and the buttons are disabled.
    /// </summary>
    public void ChangeStore2RewardedButtons(string display, int need)
    {
        Debug.Log("MenuManager+===========ChangeStore2RewardedButtons");
        foreach (Text t in store2CoinText)
        {
            t.text = display;

            t.color = DataManager.Instance.GetCoinCount() < need ? t.transform.parent.parent.GetComponent<Image>().color : Color.white;
        }

        foreach(Button b in store2CoinButtons)
        {
            b.interactable = DataManager.Instance.GetCoinCount() >= need;
        }
    }

    /// <summary>
    /// buy button
    /// </summary>
    public void OnBuySkinButtonPressed()
    {
        Debug.Log("MenuManager+===========OnBuySkinButtonPressed");
        // After the purchase the stored cell is re-initialised with its own sku and index and then
        // pressed, so it redraws from the new ownership state and reopens its details.
        GameManager.Instance.spinnerMarketList.BuyProduct(store2ButtonParamSku);

        store2ButtonParamCell.Init(store2ButtonParamCell.skuID, store2ButtonParamCell.index);

        store2ButtonParamCell.OnSpinnerButtonPressed();
    }

    /// <summary>
    /// Destroys the existing cells, closes the info popup and creates one cell per market product,
    /// passing the product's store ID and its list index.
    /// </summary>
    public void SetSkinsStore()
    {
        Debug.Log("MenuManager+===========SetSkinsStore");
        foreach (Transform t in storeCellHolder)
        {
            // Unity defers Destroy to the end of the frame, so the old cells are still children
            // while the new ones are added.
            Destroy(t.gameObject);
        }

        //CleanUp
        CloseStore2Panel();

        for (int i = 0; i < GameManager.Instance.spinnerMarketList.products.Count; i++)
        {
            Instantiate(cellPrefab, storeCellHolder).GetComponent<Cell>().Init(GameManager.Instance.spinnerMarketList.products[i].storeID, i);
        }
    }

    /// <summary>
    /// Shows the promo canvas with its renderer and clears waitingPromo; closing sets the flag
    /// again and hides both.
    /// </summary>
    public void OpenPromoCanvas()
    {
        Debug.Log("MenuManager+===========OpenPromoCanvas");
        waitingPromo = false;
        promoRenderer.SetActive(true);
        promoCanvas.gameObject.SetActive(true);
        promoCanvas.alpha = 1;
    }

    public void ClosePromoCanvas()
    {
        Debug.Log("MenuManager+===========ClosePromoCanvas");
        waitingPromo = true;
        promoCanvas.alpha = 0;
        promoCanvas.gameObject.SetActive(false);
        promoRenderer.SetActive(false);
    }

    public void OnPromoButtonPressed()
    {
        Debug.Log("MenuManager+===========OnPromoButtonPressed");
        PurchaseManager.Instance.BuyPremiumMembership();
    }

    public void OnPromoRestoreButtonPressed()
    {
        Debug.Log("MenuManager+===========OnPromoRestoreButtonPressed");
        PurchaseManager.Instance.RestorePurchases();
    }

    public void OnNoAdsButtonPressed()
    {
        Debug.Log("MenuManager+===========OnNoAdsButtonPressed");
        Debug.Log(EventSystem.current.currentSelectedGameObject.name + "---------------");
        PurchaseManager.Instance.BuyNoAds();
    }

    public void SetPromoText(string setString)
    {
        Debug.Log("MenuManager+===========SetPromoText");
        promoText.text = string.Format(LocalizationManager.Instance.GetLocalizedString("promo_price_tag"), setString);
    }

    public void OpenURL(string url)
    {
        Debug.Log("MenuManager+===========OpenURL");
        Debug.LogError("akb48");
        Application.OpenURL(url);
    }

    /// <summary>
    /// Shows the level-up panel with the level number, replaces a known English title in any of its
    /// labels, inactive ones included, and restarts the tween with id "level_up".
    /// </summary>
    public void OpenLevelUpPanel(int level)
    {
        Debug.Log("MenuManager+===========OpenLevelUpPanel");
        levelUpHolder.gameObject.SetActive(true);
        Text[] texts = levelUpHolder.gameObject.GetComponentsInChildren<Text>(true);
        for(int i =0;i<texts.Length;i++)
        {
            Debug.Log(texts[i].text + "+++++++++()()()*********");
            if (texts[i].text.Contains("Level Up"))
            {
                texts[i].text = "等级提升";
            }
        }
        levelUpText.text = level.ToString();
        levelUpHolder.alpha = 1;
        DOTween.Restart("level_up");
    }

    public void CloseLevelUpPanel()
    {
        Debug.Log("MenuManager+===========CloseLevelUpPanel");
        levelUpHolder.alpha = 0;
        levelUpHolder.gameObject.SetActive(false);
    }

    public IEnumerator CloseLevelUpAsync()
    {
        Debug.Log("MenuManager+===========CloseLevelUpAsync");
        yield return new WaitForSeconds(1);
        CloseLevelUpPanel();
    }

    /// <summary>
    /// Closes the level-up panel after a one second delay through CloseLevelUpAsync.
    /// </summary>
    public void OnCloseLevelUp()
    {
        Debug.Log("MenuManager+===========OnClosseLevelUp");
        StartCoroutine(CloseLevelUpAsync());
    }

    public void CloseTournamentCanvas()
    {
        Debug.Log("MenuManager+===========CloseTournamentCanvas");
        tournamentCanvas.alpha = 0;
        tournamentCanvas.gameObject.SetActive(false);
    }

    public void OpenTournamentCanvas()
    {
        Debug.Log("MenuManager+===========OpenTournamentCanvas");
        Debug.Log(EventSystem.current.currentSelectedGameObject.name + "============______________");
        Debug.LogError(EventSystem.current.currentSelectedGameObject.name + "WWWW");
        tournamentCanvas.gameObject.SetActive(true);
        tournamentCanvas.alpha = 1;
    }

    public void OnTournamentRewardPassButton()
    {
        Debug.Log("MenuManager+===========OnTournamentRewardPassButton");
        // Passes a blank sku with the remaining optional flags spelled out positionally, the last
        // one set.
        AdsManager.Instance.ShowRewarded(" ", false, null, false, true);
    }

    public void OnTournamentNoAdsRewardButton()
    {
        Debug.Log("MenuManager+===========OnTournamentNoAdsRewardButton");
        Debug.LogError("1" + EventSystem.current.currentSelectedGameObject.name);
        // Writes the tournament data with the sixth argument set to 4 and the others null or
        // false, then re-initialises the tournament manager to redraw from it.
        DataManager.Instance.SetTournamentData(null, null, null, false, false, 4);
        TournamentManager.Instance.Init();
    }

    /// <summary>
    /// Picks one value at random from the tournament's possible coin array, shows it in the reward
    /// popup and adds it to the displayed coin count. The coins are saved only when the popup's OK
    /// button is pressed, and the collect button is hidden so the bonus cannot be drawn twice.
    /// </summary>
    public void OnTournamentCollectButtonPressed()
    {
        Debug.Log("MenuManager+===========OnTournamentCollectButtonPressed");
        Debug.LogError("2" + EventSystem.current.currentSelectedGameObject.name);
        int randomIndex = UnityEngine.Random.Range(0, TournamentManager.Instance.possibleCoinsArrray.Length);
        int earnedCoins = TournamentManager.Instance.possibleCoinsArrray[randomIndex];
        OpenTournamentRewardPopUp(earnedCoins);
        CoinCount += earnedCoins;
        TournamentManager.Instance.tournamentCollectBonusButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Saves the coin total raised by the collect button, marks the tournament data through two
    /// positional flags, closes the popup and re-initialises the tournament manager.
    /// </summary>
    public void OnTournamentPopUpOkButtonPressed()
    {
        Debug.Log("MenuManager+===========OnTournamentPopUpOkButtonPressed");
        Debug.LogError("3" + EventSystem.current.currentSelectedGameObject.name);
        DataManager.Instance.SetCoinCount(CoinCount);
        DataManager.Instance.SetTournamentData(null, null, null, true, null, null, null, null, true);
        CloseTournamentRewardPopUp();
        TournamentManager.Instance.Init();
    }

    public void CloseTournamentRewardPopUp()
    {
        Debug.Log("MenuManager+===========CloseTournamentRewardPopUp");
        tournamentRewardPopUp.alpha = 0;
        tournamentRewardPopUp.gameObject.SetActive(false);
    }

    /// <summary>
    /// The coin text shows the amount in yellow with a plus sign, and the popup tween with id
    /// "tournament_reward_pop" is restarted before the canvas becomes visible.
    /// </summary>
    public void OpenTournamentRewardPopUp(int rewardedCoin)
    {
        Debug.Log("MenuManager+===========OpenTournamentRewardPopUp");
        tournamentRewardPopUp.gameObject.SetActive(true);
        tournamentRewardCoinText.text = string.Format("<color=yellow>+{0}</color>", rewardedCoin.ToString());
        DOTween.Restart("tournament_reward_pop");
        tournamentRewardPopUp.alpha = 1;
    }

    /// <summary>
    /// Shows the revive offer with either the watch-later or the no-ads button, hides the rage
    /// display and starts the heart tween. A linear tween with id "revive" drains the filler from 1
    /// to 0 over 3 seconds; if it completes, the run ends with zero progress and the current kill
    /// count, the HUD closes and the instant-death screen opens with the given killer and rank.
    /// </summary>
    public void OpenReviveCanvas(string sentString, int rank, bool noads)
    {
        Debug.Log("MenuManager+===========OpenReviveCanvas");
        // Stored so OnCloseReviveButtonPressed can open the same death screen after stopping the
        // timer.
        sentStringRef = sentString;
        rankRef = rank;

        reviveWatchLaterButton.SetActive(!noads);
        reviveNoadsButton.SetActive(noads);

        rageDisplay.SetActive(false);
        reviveCanvas.gameObject.SetActive(true);
        reviveCanvas.alpha = 1;
        DOTween.Play("revive_heart");
        reviveFiller.fillAmount = 1;
        DOTween.To(()=> reviveFiller.fillAmount, x=> reviveFiller.fillAmount = x, 0, 3)
            .SetEase(Ease.Linear)
            .SetId("revive")
            .OnComplete(delegate
        {
            ProgressManager.Instance.SetEndGameProgress(0, KillCount);
            CloseReviveCanvas();
            CloseInGameCanvas();
            OpenPlayerDiesInstantCanvas(sentString, rank.ToString());
            AdsManager.Instance.showRevive = false;
        });
    }

    /// <summary>
    /// Kills the "revive" tween without completing it, so its OnComplete never runs, then ends the
    /// run in the same steps the timer would, using the stored killer text and rank.
    /// </summary>
    public void OnCloseReviveButtonPressed()
    {
        Debug.Log("MenuManager+===========OnCloseReviveButtonPressed");
        DOTween.Kill("revive");        
        ProgressManager.Instance.SetEndGameProgress(0, KillCount);
        CloseReviveCanvas();
        CloseInGameCanvas();
        OpenPlayerDiesInstantCanvas(sentStringRef, rankRef.ToString());
        AdsManager.Instance.showRevive = false;
    }

    public void CloseReviveCanvas()
    {
        Debug.Log("MenuManager+===========CloseReviveCanvas");
        reviveCanvas.alpha = 0;
        DOTween.Pause("revive_heart");
        reviveCanvas.gameObject.SetActive(false);
    }

    /// <summary>
    /// Uses up the revive for this match, shows the rage display with its tween paused, sets
    /// showRevive, closes the offer and kills the countdown before its completion can end the run,
    /// then starts the respawn coroutine.
    /// </summary>
    public void OnReviveButtonPressed()
    {
        Debug.Log("MenuManager+===========OnReviveButtonPressed");
        ProgressManager.Instance.canReviveInGame = false;
        rageDisplay.SetActive(true);
        DOTween.Pause("rage_mode");
        AdsManager.Instance.showRevive = true;
        CloseReviveCanvas();
        DOTween.Kill("revive");        
        StartCoroutine(SpawnEnum());
    }

    /// <summary>
    /// Same steps as OnReviveButtonPressed, with closing the canvas before restoring the rage
    /// display.
    /// </summary>
    public void OnReviveButtonPressedNoAds()
    {
        Debug.Log("MenuManager+===========OnReviveButtonPressedNoAds");
        ProgressManager.Instance.canReviveInGame = false;        
        AdsManager.Instance.showRevive = true;
        CloseReviveCanvas();
        rageDisplay.SetActive(true);
        DOTween.Pause("rage_mode");
        DOTween.Kill("revive");        
        StartCoroutine(SpawnEnum());
    }

    /// <summary>
    /// Reads the current player's x scale and experience before respawning, so the new player keeps
    /// its size and progress. After half a second it starts the force and trail on whichever player
    /// PlayersManager then holds as current, resumes all players and makes them all pick a target.
    /// </summary>
    IEnumerator SpawnEnum()
    {
        Debug.Log("MenuManager+===========SpawnEnum");
        float scale = PlayersManager.Instance.currentPlayer.transform.localScale.x;

        int cachedExp = PlayersManager.Instance.currentPlayer.GetComponent<Spinner>().experience;        

        GameManager.Instance.SpawnPlayer(false, scale, cachedExp);

        yield return new WaitForSeconds(0.5f);

        PlayersManager.Instance.currentPlayer.GetComponent<Spinner>().StartForce();

        PlayersManager.Instance.currentPlayer.GetComponent<Spinner>().trail.enabled = true;

        PlayersManager.Instance.PlayAllPlayers();

        PlayersManager.Instance.PickATargetAll();
    }

    /// <summary>
    /// Resetting the scale undoes any size the paused "rage_mode" tween left behind;
    /// RageAnimationPlay resets it again before playing.
    /// </summary>
    public void RageAnimationStop()
    {
        Debug.Log("MenuManager+===========RageAnimationStop");
        DOTween.Pause("rage_mode");
        rageInside.color = rageOffColor;
        rageDisplay.transform.localScale = Vector3.one;
    }

    public void RageAnimationPlay()
    {
        Debug.Log("MenuManager+===========RageAnimationPlay");
        rageDisplay.transform.localScale = Vector3.one;
        rageInside.color = rageOnColor;
        DOTween.Play("rage_mode");
    }

    public void CloseRateUsPanel()
    {
        Debug.Log("MenuManager+===========CloseRateUsPanel");
        rateUsCanvas.alpha = 0;
        DOTween.Pause("rate_us_pop");
        rateUsCanvas.gameObject.SetActive(false);
    }
    /// <summary>
    /// The game is marked as rated as soon as the popup opens, before any button is pressed.
    /// </summary>
    public void OpenRateUsPanel()
    {
        Debug.Log("MenuManager+===========OpenRateUsPanel");
        rateUsCanvas.gameObject.SetActive(true);
        DOTween.Restart("rate_us_pop");
        rateUsCanvas.alpha = 1;
        DataManager.Instance.SetIsRated(true);
    }

    public void OnRateUsButtonPressed()
    {
        Debug.Log("MenuManager+===========OnRateUsButtonPressed");
        // Opens the fixed store page address and then closes the popup.
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.solvovan.spinner");
        CloseRateUsPanel();
    }

    //DISQUALİFYYYYY

    public void CloseDisqualifyPanel()
    {
        Debug.Log("MenuManager+===========CloseDisqualifyPanel");
        disqualifyCanvas.alpha = 0;
        disqualifyCanvas.gameObject.SetActive(false);
    }

    /// <summary>
    /// The no-ads button is hidden for VIP players and otherwise shown only when remove-ads has not
    /// been bought.
    /// </summary>
    public void OpenDisqualifyPanel()
    {
        Debug.Log("MenuManager+===========OpenDisqualifyPanel");
        disqualifyCanvas.gameObject.SetActive(true);
        disqualifyCanvas.alpha = 1;
        if (DataManager.Instance.GetIsVIP())
        {
            disqualifyNoads.SetActive(false);
        }
        else
        {
            disqualifyNoads.SetActive(!DataManager.Instance.GetHasPurchasedRemoveAds());
        }
    }

    /// <summary>
    /// Stores the flag and shows or hides the joystick holder to match.
    /// </summary>
    public void ShowJoyInGame(bool setBool)
    {
        Debug.Log("MenuManager+===========ShowJoyInGame");
        showJoy = setBool;
        joyHolder.SetActive(setBool);
    }

    private void Test_Compoent()
    {
    }

    /// <summary>
    /// Locates the play and skins buttons by object name and sets their labels to fixed Chinese
    /// text; GameObject.Find only finds active objects, and the play label is read from the
    /// holder's second child.
    /// </summary>
    public void China()
    {
        Debug.Log("MenuManager+===========China");
        GameObject.Find("play_button_holder").transform.GetChild(1).GetComponentInChildren<Text>().text = "开始";
        GameObject.Find("skins_button").GetComponentInChildren<Text>().text = "皮肤";
    }

    GameObject[] obj;
    /// <summary>
    /// Logs the parent and name of every active object whose Text reads exactly "Skins";
    /// FindObjectsOfType skips inactive objects.
    /// </summary>
    public void Test()
    {
        Debug.Log("MenuManager+===========test");
        obj = FindObjectsOfType<GameObject>();
        foreach (GameObject t in obj)
        {
            Text text = t.GetComponent<Text>();
            if (text != null && text.text == "Skins")
            {
                Debug.LogError(t.transform.parent.name);
                Debug.LogError(t.name);
            }
        }
    }
    /// <summary>
    /// Unity calls this once before the first frame update. It calls the Android activity's
    /// set_unity and start_music methods, then deactivates the active objects named settings_button
    /// and tournament_button.
    /// </summary>
    public void Start()
    {
        using AndroidJavaClass jc = new AndroidJavaClass("com.asc.sdk.test.MainActivity");

        using AndroidJavaObject currentActivity = jc.CallStatic<AndroidJavaObject>("GetInstance");

        currentActivity.Call("set_unity");
        currentActivity.Call("start_music");

        foreach (GameObject item in FindObjectsOfType<GameObject>())
        {
            if ("settings_button" == item.name)
            {
                item.SetActive(false);
            }
            if ("tournament_button" == item.name)
            {
                item.SetActive(false);
            }
        }
    }
}

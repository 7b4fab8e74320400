/*
 * Drives one spinning top in an arena match, for either the touch-controlled player or an AI
 * opponent. Init sets the spinner up. An outside caller then feeds it SpinnerUpdate, which reads
 * drag input, and SpinnerFixedUpdate, which handles the rage timer and moves the body by velocity
 * or force. OnCollisionEnter and the trigger handlers work out pushes, kills, experience growth
 * and falls. Break turns a spinner into debris, updates the shared player lists and starts the
 * revive or end-of-match flow. ChangeAIType resets rage after every impact and gives AI spinners a
 * new behaviour and target.
 */
using MoreMountains.NiceVibrations;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class Spinner : MonoBehaviour
{
    /// <summary>
    /// Display name shown on nameHolder, and passed to the revive screen as the killer's name.
    /// </summary>
    public string _name;

    /// <summary>
    /// Finishing place, set by Break to the number of spinners still in play when this one breaks.
    /// </summary>
    public int rank;

    public bool inRageMode;
    /// <summary>
    /// Seconds built up toward rage. ChangeAIType resets it after every hit or bounce.
    /// </summary>
    public float rageTimer;
    /// <summary>
    /// A spinner must fill rageTimer past this many seconds before it enters rage mode.
    /// </summary>
    readonly float rageSec = 5f;

    public SpinnerProduct.SpinnerType spinnerType;
    public ControllerType controllerType;
    public enum ControllerType
    {
        player,
        AI
    }

    public AIType aiType;
    /// <summary>
    /// The type given at Init. The speed rules in ChangeAIType and in rage mode depend on it, while
    /// aiType changes during play.
    /// </summary>
    public AIType baseType;

    public enum AIType
    {
        aggresive,
        offansive,
        defansive,
        clumpsy,
        aggresive2,
        center
    }

    public Transform target;
    /// <summary>
    /// The last spinner that hit this one, set through ChangeKiller. It earns the experience and
    /// the kill when this spinner falls.
    /// </summary>
    public Spinner killer;
    Spinner enemy;

    public TextMesh nameHolder;

    public int experience;

    /// <summary>
    /// Set once the finger has moved far enough from where the press started. Until then a press
    /// does not steer.
    /// </summary>
    public bool touchBegan;
    public bool beginDragging;
    /// <summary>
    /// Gates all steering. The SwitchCanMove coroutines clear it briefly after impacts, and
    /// StopSpinner clears it.
    /// </summary>
    public bool canMove;
    public bool onTopOfTheHill;

    public Color playerColor;

    public TrailRenderer trail;

    Vector2 offset;

    public Vector2 beginVector;
    public Vector2 endVector;
    public Vector2 direction;


    public Rigidbody rb;

    public SphereCollider sphere;
    public Transform spinner;
    public SpinnerRoot spinnerRoot;

    public GameObject particleBurst;
    public GameObject particleFloor;
    public GameObject particleBody;
    public GameObject particleRage;
    public GameObject particleMenu;
    public GameObject particleSpin;

    public Transform crownRoot;
    public bool hasCrown;
    /// <summary>
    /// Relative impact speed a crown-mode hit must exceed before anyone can break. It grows with
    /// experience in OnCollisionEnter.
    /// </summary>
    public float threshold;

    public bool isBroken;

    public float speed;
    /// <summary>
    /// Speed after the AI type scaling in Init. Rage and ChangeAIType fall back to it or to
    /// multiples of it.
    /// </summary>
    public float baseSpeed;

    [Range(0f, 1f)]
    public float speedMultipier = 1f;

    public Vector3 startPosition;

    public Vector3 mouseDelta;
    Vector3 targetVelocity;

    public float[] playerSizes = { 1.0f, 1.4f, 1.96f, 2.75f, 3.85f};
    public float[] cameraSizes = { 39.93f, 43.93f, 48.31f, 53.14f, 58.46f};

    /// <summary>
    /// Base impulse for pushing an opponent on impact. UpdateExp grows it when physicsChange is on,
    /// and OnCollisionEnter resets it to 8 otherwise.
    /// </summary>
    float forceAmount = 8;

    //Variables declared outside of loop for efficiency
    Vector3 p_d;
    Vector3 s_ex_y;
    Vector3 t_ex_y;
    float s_d_t;
    Vector3 p_d_c;

    int playerIndex;
    int rerollIndex;
    Vector3 plusOneSpawnPosition;
    float multi;
    string sentString;

    ContactPoint contact;
    float m_speed;
    float e_speed;
    GameObject tempBurst;
    Vector3 vel;
    ContactPoint bounceContact;

    /// <summary>
    /// Must run before the update methods, because it fetches rb, sphere and trail. Speed is scaled
    /// by speedMultipier and then by AI type. baseSpeed is recorded after that scaling, so later
    /// resets return to the per-type value.
    /// </summary>
    public void Init(string Setname, ControllerType cType, AIType aType, Vector3 pos, Color matColor, bool move)
    {
        touchBegan = false;
        speed *= speedMultipier;
        canMove = move;
        hasCrown = false;
        onTopOfTheHill = false;
        
        _name = Setname;
        controllerType = cType;
        aiType = aType;
        baseType = aType;
        nameHolder.text = _name;
        startPosition = pos;

        rageTimer = 0;

        if (spinnerRoot.colorChange)
        {
            playerColor = matColor;
        }

        if (controllerType == ControllerType.AI)
        {
            // AI spinners need slightly harder hits than the player, whose threshold is 29.
            threshold = 29.25f * speedMultipier;

            // Waits three seconds before launching. rb is fetched further down, before the
            // coroutine resumes.
            StartCoroutine(AIStart());

            // In crown mode the AI heads for the crown while it lies free, and otherwise for the
            // current king's spinner.
            if (Singleton<GameManager>.Instance.gameMode == GameManager.GameMode.Crown)
            {
                if (!Crown.current.hasOwner)
                {
                    target = Crown.current.transform;
                }
                else
                {
                    target = Crown.current.king.spinner;
                }
            }
            else if (aiType == AIType.clumpsy)
            {
                target = Hill.current.top.transform;
            }

            switch (aiType)
            {
                case AIType.aggresive:
                    // For example, speed 10 gives a random value from 6.5 to 7.
                    speed = UnityEngine.Random.Range(speed * 0.65f, (speed * 0.70f));
                    break;
                case AIType.offansive:
                    speed *= 0.32f;
                    break;
                case AIType.defansive:
                    speed *= 0.65f;
                    break;
                case AIType.clumpsy:
                    speed *= 0.65f;
                    break;
                case AIType.aggresive2:
                    speed = UnityEngine.Random.Range(speed * 0.65f, (speed * 0.70f));
                    break;
                case AIType.center:
                    speed *= 0.32f;
                    break;
                default:
                    break;
            }
            baseSpeed = speed;
        }
        else
        {
            threshold = 29 * speedMultipier;
            // Hides the player's own name tag. Gameplay particles stay off and the menu particle
            // stays on until StartForce swaps them.
            nameHolder.gameObject.GetComponent<MeshRenderer>().enabled = false;
            baseSpeed = speed;

            if(particleBody != null)
            {
                particleBody.gameObject.SetActive(false);
            }

            if (particleFloor != null)
            {
                particleFloor.gameObject.SetActive(false);
            }

            if (particleSpin != null)
            {
                particleSpin.gameObject.SetActive(false);
            }

            if (particleMenu != null)
            {
                particleMenu.gameObject.SetActive(true);
            }
        }

        rb = GetComponent<Rigidbody>();
        sphere = GetComponent<SphereCollider>();
        trail = GetComponent<TrailRenderer>();

        isBroken = false;

        spinnerRoot.Init(playerColor);
        trail.material.SetColor("_Color", playerColor); 
    }

    /// <summary>
    /// Chooses a new target for AI steering. Most types pick a random spinner from the shared
    /// players list and reroll while they draw themselves. Center heads for the arena's crown
    /// position. aggresive2 hunts the current player until that player is broken.
    /// </summary>
    public void PickATarget()
    {
        if(aiType != AIType.aggresive2)
        {
            if (aiType != AIType.center)
            {
                playerIndex = UnityEngine.Random.Range(0, Singleton<PlayersManager>.Instance.players.Count);
                target = Singleton<PlayersManager>.Instance.players[playerIndex].transform;

                while (target == gameObject.transform)
                {
                    rerollIndex = UnityEngine.Random.Range(0, Singleton<PlayersManager>.Instance.players.Count);
                    target = Singleton<PlayersManager>.Instance.players[rerollIndex].transform;
                }
            }
            else
            {
                target = Arena.current.crownPosition;
            }
        }
        else
        {
            if (!Singleton<PlayersManager>.Instance.currentPlayer.gameObject.GetComponent<Spinner>().isBroken)
            {
                target = Singleton<PlayersManager>.Instance.currentPlayer.transform;
            }
            else
            {
                playerIndex = UnityEngine.Random.Range(0, Singleton<PlayersManager>.Instance.players.Count);
                target = Singleton<PlayersManager>.Instance.players[playerIndex].transform;

                while (target == gameObject.transform)
                {
                    rerollIndex = UnityEngine.Random.Range(0, Singleton<PlayersManager>.Instance.players.Count);
                    target = Singleton<PlayersManager>.Instance.players[rerollIndex].transform;
                }
            }
        }
    }

    #region Special Item Things
    public void ChangeSpeed()
    {
        StartCoroutine(ChangeSpeedEnum());
    }

    /// <summary>
    /// Doubles speed, also scaled by speedMultipier, for five seconds, then puts back the value
    /// saved at the start.
    /// </summary>
    IEnumerator ChangeSpeedEnum()
    {
        var temp = speed;
        speed = speed * 2 * speedMultipier;

        yield return new WaitForSeconds(5);

        speed = temp;
    }
    #endregion

    public void SetColor(Color sColor)
    {
        playerColor = sColor;
        spinnerRoot.Init(sColor);

        trail.material.SetColor("_Color", sColor);
    }

    /// <summary>
    /// Locks steering for 0.3 s so an impulse just applied is not overwritten at once by
    /// MoveSpinner setting the velocity.
    /// </summary>
    IEnumerator SwitchCanMove()
    {
        if (gameObject.activeInHierarchy)
        {
            canMove = false;
            yield return new WaitForSeconds(0.3f);
            canMove = true;
        }
        yield return null;
    }

    /// <summary>
    /// Same lock, lengthened by exp seconds. OnCollisionEnter passes the opponent's experience over
    /// 20, so an opponent with 10 experience locks for 0.8 s.
    /// </summary>
    IEnumerator SwitchCanMove3(float exp)
    {
        if (gameObject.activeInHierarchy)
        {
            canMove = false;
            yield return new WaitForSeconds(0.3f + exp);
            canMove = true;
        }
        yield return null;
    }

    IEnumerator SwitchCanMove2()
    {
        if (gameObject.activeInHierarchy)
        {
            canMove = false;
            yield return new WaitForSeconds(0.1f);
            canMove = true;
        }
        yield return null;
    }

    /// <summary>
    /// Adds exp experience. For the player it spawns a "+exp" label above the spinner on the
    /// in-game canvas.
    /// </summary>
    public void UpdateExp(int exp = 1)
    {
        experience += exp;

        if (controllerType == ControllerType.player)
        {
            plusOneSpawnPosition = RectTransformUtility.WorldToScreenPoint(Camera.main, spinner.position);
            Instantiate(Singleton<GameManager>.Instance.plusOne, new Vector3(plusOneSpawnPosition.x, plusOneSpawnPosition.y + 100, plusOneSpawnPosition.z), Quaternion.identity, Singleton<MenuManager>.Instance.inGameCanvas.transform).GetComponent<Text>().text = "+" + exp;
        }

        if (Singleton<SettingsManager>.Instance.physicsChange)
        {
            // With physicsChange on, each level makes pushes stronger and the spinner slower. The
            // speed drop applies once per call, whatever exp is.
            forceAmount *= 1.3f;
            speed *= 0.95f;
            baseSpeed *= 0.95f;
        }

        // Growth by 1.4 per level stops once another step would pass 5. From scale 1: 1.4, 1.96,
        // 2.744, 3.8416, then 3.8416 × 1.4 = 5.38 fails the check. The player's camera pulls back
        // by 1.1 per level in step with the size.
        if (transform.localScale.x * 1.4f < 5)
        {
            transform.localScale = transform.localScale * Mathf.Pow(1.4f, exp);
            if (controllerType == ControllerType.player)
            {
                Singleton<GameManager>.Instance.vCam.GetCinemachineComponent<Cinemachine.CinemachineFramingTransposer>().m_CameraDistance *= Mathf.Pow(1.1f, exp);
            }
        }
    }

    /// <summary>
    /// Reads the mouse or touch once per frame for the player only. The first frame of a press
    /// records the start point. Later frames update the end point, which SpinnerFixedUpdate turns
    /// into movement.
    /// </summary>
    public void SpinnerUpdate()
    {
        if (Singleton<GameManager>.Instance.gameState != GameManager.GameState.inGame)
        {
            return;
        }

        if (controllerType == ControllerType.player)
        {
            if (Input.GetMouseButton(0))
            {
                if (!beginDragging)
                {
                    beginVector = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -2505));
                    mouseDelta = Camera.main.ScreenToViewportPoint(Input.mousePosition);
                    beginDragging = true;
                }
                else if (beginDragging)
                {
                    // The |= keeps touchBegan true for the rest of the press once the pointer has
                    // moved more than 0.05 viewport units from the start.
                    touchBegan |= Mathf.Abs((Camera.main.ScreenToViewportPoint(Input.mousePosition) - mouseDelta).magnitude) > 0.05f;

                    endVector = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -2505));

                    if (Singleton<SettingsManager>.Instance.joystickOn && !Singleton<MenuManager>.Instance.showJoy)
                    {
                        Singleton<MenuManager>.Instance.ShowJoyInGame(true);
                        // Places the on-screen joystick where the press began.
                        Singleton<MenuManager>.Instance.joyHolder.transform.position = Camera.main.ViewportToScreenPoint(mouseDelta);
                    }
                }
            }
            else
            {
                touchBegan = false;
                beginDragging = false;

                if (Singleton<MenuManager>.Instance.showJoy)
                {
                    Singleton<MenuManager>.Instance.ShowJoyInGame(false);
                }
            }
        }
    }

    /// <summary>
    /// Runs the physics-side step. It advances rage, steers the player from the drag vector or lets
    /// them coast, and runs AI3 for AI spinners. Nothing happens outside the in-game state.
    /// </summary>
    public void SpinnerFixedUpdate()
    {
        if (Singleton<GameManager>.Instance.gameState != GameManager.GameState.inGame)
        {
            return;
        }

        if (Singleton<SettingsManager>.Instance.rageOn)
        {
            if (!inRageMode)
            {
                // The timer stops counting once rage starts. It only restarts after ChangeAIType
                // clears inRageMode.
                if (rageTimer <= rageSec)
                {
                    rageTimer += Time.deltaTime;

                    if (controllerType == ControllerType.player)
                    {
                        Singleton<MenuManager>.Instance.rageFiller.fillAmount = rageTimer / rageSec;
                    }
                }
                else
                {
                    inRageMode = true;
                    // For AI with an offansive or center base type, the speed set just below
                    // replaces this multiplied value.
                    speed *= Singleton<SettingsManager>.Instance.rageSpeed;

                    if (controllerType == ControllerType.player)
                    {
                        Singleton<GameManager>.Instance.RemoteHaptic();
                        Singleton<MenuManager>.Instance.rageFiller.fillAmount = 1;
                        Singleton<MenuManager>.Instance.RageAnimationPlay();
                    }
                    else
                    {
                        aiType = AIType.aggresive;

                        if (baseType == AIType.offansive || baseType == AIType.center)
                            speed = baseSpeed * 2;
                    }

                    //Rage Nuke
                    GameObject tempNuke = Instantiate(Singleton<PlayersManager>.Instance.rageNuke, spinner.position, Quaternion.identity, spinner);
                    RageParticle tempNukeScript = tempNuke.GetComponent<RageParticle>();
                    tempNukeScript.Init(playerColor);

                    if (particleRage == null && rageParticleSystem == null)
                    {
                        //Rage Fire Trail
                        particleRage = Instantiate(Singleton<PlayersManager>.Instance.rageFireTrail, spinner.position, Quaternion.identity, spinner);
                        rageParticleSystem = particleRage.GetComponent<RageParticle>();
                        rageParticleSystem.Init(playerColor);
                    }
                    else
                    {
                        rageParticleSystem.mainParticle.Play();
                    }
                }
            }
        }

        if (controllerType == ControllerType.player)
        {
            if (touchBegan)
            {
                if (canMove)
                {
                    // The drag vector is clamped to length 1, so a long drag gives no more speed
                    // than a short one. The spinner moves opposite to the drag, at 1.2 times
                    // speed. The joystick knob is drawn up to 55 pixels from its centre in that
                    // same opposite direction.
                    offset = endVector - beginVector;
                    direction = Vector2.ClampMagnitude(offset, 1f);

                    if (Singleton<SettingsManager>.Instance.joystickOn)
                    {
                        joyEndPos = Camera.main.ViewportToScreenPoint(mouseDelta);

                        Singleton<MenuManager>.Instance.joyMid.transform.position = new Vector2(joyEndPos.x - (direction.x * 55), joyEndPos.y - (direction.y * 55));
                    }

                    MoveSpinner(new Vector3(direction.x, 0, direction.y) * -1 * (speed * 1.2f));
                }
            }
            else
            {
                if (canMove)
                {
                    // With no drag, horizontal velocity eases toward half its value at rate 0.5 ×
                    // deltaTime. This slows the spinner gently and leaves the vertical velocity
                    // alone.
                    targetVelocity = new Vector3(rb.velocity.x / 2, rb.velocity.y, rb.velocity.z / 2);
                    rb.velocity = Vector3.Lerp(rb.velocity, targetVelocity, 0.5f * Time.deltaTime);
                }
            }
        }
        else
        {
            if (controllerType == ControllerType.AI)
            {
                if (canMove)
                {
                    AI3();
                }
            }
        }
    }

    RageParticle rageParticleSystem;

    Vector2 joyEndPos;

    //My Normal AI
    void AI3()
    {
        // Distances are measured on the horizontal plane only. The steering direction is clamped
        // to length 1, so speed and the per-type factors set the strength. MoveAI builds speed
        // gradually as a force, while MoveSpinner sets the velocity at once for a committed
        // charge.
        p_d = aiType != AIType.defansive ? target.position - spinner.position : target.position + spinner.position;
        s_ex_y = new Vector3(spinner.position.x, 0, spinner.position.z);
        t_ex_y = new Vector3(target.transform.position.x, 0, target.transform.position.z);
        s_d_t = Vector3.Distance(s_ex_y, t_ex_y);
        p_d_c = Vector3.ClampMagnitude(p_d, 1f);

        switch (aiType)
        {
            case AIType.aggresive:

                // Beyond 20 units the spinner accelerates toward the target. Closer in, it snaps
                // to 1.5 times speed to ram.
                if (s_d_t > 20)
                {
                    MoveAI(new Vector3(p_d_c.x, 0, p_d_c.z) * speed * 1.25f);
                }
                else
                {
                    MoveSpinner(new Vector3(p_d_c.x, 0, p_d_c.z) * speed * 1.5f);
                }

                break;
            case AIType.offansive:

                multi = 0;

                // Offansive closes in at 1.25× beyond 10 units and eases to 0.75× inside that
                // range.
                if (s_d_t > 10f)
                {
                    multi = 1.25f;
                }
                else
                {
                    multi = 0.75f;
                }

                MoveAI(new Vector3(p_d_c.x, 0, p_d_c.z) * speed * multi);

                break;
            case AIType.defansive:

                MoveAI(new Vector3(p_d_c.x, 0, p_d_c.z) * speed * 1.25f);

                break;
            case AIType.aggresive2:

                if (s_d_t > 20)
                {
                    MoveAI(new Vector3(p_d_c.x, 0, p_d_c.z) * speed * 1.25f);
                }
                else
                {
                    MoveSpinner(new Vector3(p_d_c.x, 0, p_d_c.z) * speed * 1.5f);
                }

                break;
            case AIType.center:

                // Center snaps to 2.5× speed only while 8 to 11 units from its target. Nearer or
                // farther, it applies a gentle 0.5× force.
                if (s_d_t < 11 && s_d_t >= 8)
                {
                    MoveSpinner(new Vector3(p_d_c.x, 0, p_d_c.z) * speed * 2.5f);
                }
                else if (s_d_t >= 11)
                {
                    MoveAI(new Vector3(p_d_c.x, 0, p_d_c.z) * speed * 0.5f);
                }
                else if (s_d_t < 8)
                {
                    MoveAI(new Vector3(p_d_c.x, 0, p_d_c.z) * speed * 0.5f);
                }

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// A distance-banded steering variant with extra hill-holding behaviour for clumpsy. It fills
    /// the same scratch fields as AI3.
    /// </summary>
    void AI2()
    {
        p_d = aiType != AIType.defansive ? target.position - spinner.position : target.position + spinner.position;
        s_ex_y = new Vector3(spinner.position.x, 0, spinner.position.z);
        t_ex_y = new Vector3(target.transform.position.x, 0, target.transform.position.z);
        s_d_t = Vector3.Distance(s_ex_y, t_ex_y);
        p_d_c = Vector3.ClampMagnitude(p_d, 1f);

        switch (aiType)
        {
            case AIType.aggresive:
                if (s_d_t > 30)
                {
                    MoveSpinner(new Vector3(p_d_c.x, 0, p_d_c.z) * speed * (2.5f * speedMultipier));
                }
                else if (s_d_t < 10)
                {
                    MoveSpinner(new Vector3(p_d_c.x, 0, p_d_c.z) * speed * (2.25f * speedMultipier));
                }
                else
                {
                    MoveSpinner(new Vector3(p_d_c.x, 0, p_d_c.z) * speed);
                }
                break;
            case AIType.defansive:
            default:
                MoveAI(new Vector3(p_d_c.x, 0, p_d_c.z) * speed * 1.25f);
                break;
            case AIType.clumpsy:
                // On the hill top, a clumpsy spinner attacks whoever is listed first on top. If
                // nobody is listed, it pushes harder toward the summit the closer it gets. If it
                // is listed first itself, it slows its horizontal velocity to hold position.
                if (onTopOfTheHill)
                {
                    if (Hill.current.onTopSpinners.Count > 0 && Hill.current.onTopSpinners[0] != this)
                    {
                        target = Hill.current.onTopSpinners[0].transform;

                        MoveAI(new Vector3(p_d_c.x, 0, p_d_c.z) * speed * 2.5f);
                    }
                    else if (Hill.current.onTopSpinners.Count == 0 || Hill.current.onTopSpinners == null)
                    {
                        target = Hill.current.top.transform;

                        if (s_d_t > 0.75f)
                        {
                            MoveSpinner(new Vector3(p_d_c.x, 0, p_d_c.z) * speed * 2);
                        }
                        else
                        {
                            MoveSpinner(new Vector3(p_d_c.x, 0, p_d_c.z) * speed * 3);
                        }
                    }
                    else if (Hill.current.onTopSpinners.Count > 0 && Hill.current.onTopSpinners[0] == this)
                    {
                        targetVelocity = new Vector3(0, rb.velocity.y, 0);
                        rb.velocity = Vector3.Lerp(rb.velocity, targetVelocity, Time.deltaTime);
                    }
                }
                else
                {
                    if (s_d_t > 3)
                    {
                        if (Singleton<GameManager>.Instance.gameMode == GameManager.GameMode.BattleRoyale)
                        {
                            target = Hill.current.top.transform;

                            MoveSpinner(new Vector3(p_d_c.x, 0, p_d_c.z) * speed);
                        }
                        else
                        {
                            MoveSpinner(new Vector3(p_d_c.x, 0, p_d_c.z) * speed * speedMultipier);
                        }
                    }
                    else
                    {
                        MoveSpinner(new Vector3(p_d_c.x, 0, p_d_c.z) * speed * speedMultipier);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// The simplest steering variant. Aggresive sets velocity and most other types apply force,
    /// while clumpsy slows to a quarter-speed force inside 6 units.
    /// </summary>
    void AI()
    {
        p_d = aiType != AIType.defansive ? target.position - spinner.position : target.position + spinner.position;
        s_ex_y = new Vector3(spinner.position.x, 0, spinner.position.z);
        t_ex_y = new Vector3(target.transform.position.x, 0, target.transform.position.z);
        s_d_t = Vector3.Distance(s_ex_y, t_ex_y);
        p_d_c = Vector3.ClampMagnitude(p_d, 1f);

        switch (aiType)
        {
            case AIType.aggresive:
                MoveSpinner(new Vector3(p_d_c.x, 0, p_d_c.z) * speed);
                break;
            case AIType.defansive:
            default:
                MoveAI(new Vector3(p_d_c.x, 0, p_d_c.z) * speed);
                break;
            case AIType.clumpsy:
                if (s_d_t < 6.5f)
                {
                    if (s_d_t < 6f)
                    {
                        MoveAI(new Vector3(p_d_c.x, 0, p_d_c.z) * (speed * (0.25f * speedMultipier)));
                    }
                    else if (s_d_t > 0.05f)
                    {
                        MoveSpinner(new Vector3(p_d_c.x, 0, p_d_c.z) * speed * speedMultipier);
                    }
                }
                else
                {
                    MoveAI(new Vector3(p_d_c.x, 0, p_d_c.z) * speed * (1.25f * speedMultipier));
                }
                break;
        }
    }

    /// <summary>
    /// Adds d as an acceleration-mode force each call, so speed builds over several physics steps
    /// instead of being set.
    /// </summary>
    void MoveAI(Vector3 d)
    {
        d.y = rb.velocity.y;
        rb.AddForce(d, ForceMode.Acceleration);
    }

    IEnumerator AIStart()
    {
        yield return new WaitForSeconds(3);

        StartForce();
    }

    /// <summary>
    /// Launches the spinner. The player gets an impulse of 30 × speedMultipier forward and slightly
    /// upward, and their menu particles are swapped for gameplay particles. Either kind of spinner
    /// is then held still for 0.3 s.
    /// </summary>
    public void StartForce()
    {
        if (controllerType == ControllerType.player)
        {
            rb.AddForce(new Vector3(0, 0.3f, 1) * 30 * speedMultipier, ForceMode.Impulse);

            if (particleBody != null)
            {
                particleBody.gameObject.SetActive(true);
            }

            if (particleFloor != null)
            {
                particleFloor.gameObject.SetActive(true);
            }

            if (particleSpin != null)
            {
                particleSpin.gameObject.SetActive(true);
            }

            if (particleMenu != null)
            {
                particleMenu.gameObject.SetActive(false);
            }
        }

        StartCoroutine(SwitchCanMove());
    }

    public void StopSpinner()
    {
        canMove = false;
        targetVelocity = new Vector3(0, rb.velocity.y, 0);
        // The factor 20 × deltaTime makes each call strip most of the horizontal velocity.
        // Repeated calls bring the spinner to a stop.
        rb.velocity = Vector3.Lerp(rb.velocity, targetVelocity, 20 * Time.deltaTime);
    }

    public void PlaySpinner()
    {
        Singleton<GameManager>.Instance.gameState = GameManager.GameState.inGame;
        canMove = true;
    }

    /// <summary>
    /// Replaces the horizontal velocity with d and keeps the current vertical velocity, so gravity
    /// and landings are not cancelled.
    /// </summary>
    void MoveSpinner(Vector3 d)
    {
        d.y = rb.velocity.y;
        rb.velocity = d;
    }

    /// <summary>
    /// Breaks spinner s, the spinner being broken. Callers pass either this or the opponent that
    /// lost. isBroken makes repeat calls do nothing. The body becomes kinematic and a trigger so it
    /// stops colliding, and its parts scatter from exPos. s.rank is taken before s leaves the
    /// players list, so with 5 spinners left the broken one ranks 5th.
    /// </summary>
    public void Break(Vector3 exPos, float expForce, Spinner s)
    {
        if (Singleton<GameManager>.Instance.gameState != GameManager.GameState.inGame)
        {
            return;
        }

        if (!isBroken)
        {
            if (particleBody != null)
            {
                particleBody.gameObject.SetActive(false);
            }

            if (particleFloor != null)
            {
                particleFloor.gameObject.SetActive(false);
            }

            if (particleSpin != null)
            {
                particleSpin.gameObject.SetActive(false);
            }

            if (particleMenu != null)
            {
                particleMenu.gameObject.SetActive(false);
            }

            if (particleRage != null)
            {
                particleRage.gameObject.SetActive(false);
            }

            trail.enabled = false;

            rb.isKinematic = true;
            sphere.isTrigger = true;
            spinnerRoot.BreakParts(exPos, expForce);

            nameHolder.gameObject.SetActive(false);
            isBroken = true;

            if (Singleton<GameManager>.Instance.gameMode == GameManager.GameMode.BattleRoyale)
            {
                Hill.current.onTopSpinners.Remove(s);
            }
            else if (Singleton<GameManager>.Instance.gameMode == GameManager.GameMode.Crown)
            {
                // Crown mode respawns instead of eliminating: the player after a countdown, an AI
                // after one second.
                StartCoroutine(SpawnWithDelay(s));
            }

            s.rank = Singleton<PlayersManager>.Instance.players.Count;

            Singleton<PlayersManager>.Instance.spinnerChunks.Add(s.gameObject);
            Singleton<PlayersManager>.Instance.players.Remove(s.gameObject);

            if (Singleton<GameManager>.Instance.gameMode == GameManager.GameMode.BattleRoyale)
            {
                if (s.gameObject == Singleton<PlayersManager>.Instance.currentPlayer)
                {
                    Singleton<GameManager>.Instance.Vibrate(HapticTypes.Failure);

                    // Falls back to a fixed string when no other spinner caused the fall.
                    sentString = s.killer != null ? s.killer._name : "自己";

                    CheckRevive(sentString, s.rank);
                }

                // With one spinner left, a surviving player wins, through the revive or ad flow or
                // straight to EndMatch. If an AI survives, the match ends and everyone stops.
                // Otherwise each remaining spinner is told to pick a new target.
                if (Singleton<PlayersManager>.Instance.players.Count == 1)
                {
                    if (Singleton<PlayersManager>.Instance.players[0] == Singleton<PlayersManager>.Instance.currentPlayer)
                    {
                        if (Singleton<SettingsManager>.Instance.useRevive)
                        {
                            if (Singleton<AdsManager>.Instance.showRevive)
                            {
                                ShowReviveVideoCheck(true, s.rank);
                            }
                            else
                            {
                                Singleton<MenuManager>.Instance.ClosePlayerDiesInstantCanvas();
                                Singleton<GameManager>.Instance.EndMatch();
                            }
                        }
                        else
                        {
                            Debug.Log("No Revive");

                            Singleton<MenuManager>.Instance.ClosePlayerDiesInstantCanvas();
                            Singleton<GameManager>.Instance.EndMatch();
                        }
                    }
                    else
                    {
                        Singleton<GameManager>.Instance.gameState = GameManager.GameState.endGame;

                        Singleton<PlayersManager>.Instance.StopAllPlayers();
                    }
                }
                else
                {
                    Singleton<PlayersManager>.Instance.SendPickATargetMessage(s.spinner);
                }
            }
        }
    }

    /// <summary>
    /// Stores the killer name and rank on AdsManager, then decides how a lost player continues.
    /// With revive off, or no in-game revive allowed, they go straight to the death screen. With
    /// showRevive on, ShowReviveVideoCheck decides. Otherwise the revive canvas opens in
    /// tournaments, or in normal matches when normalModeRevive is set.
    /// </summary>
    void CheckRevive(string sentString, int rank)
    {
        Debug.Log("========================");

        Singleton<AdsManager>.Instance.killername = sentString;
        Singleton<AdsManager>.Instance.spinnerRank = rank;

        if (!Singleton<SettingsManager>.Instance.useRevive)
        {
            Debug.Log("No Revive");

            PlayerDies(rank);
        }
        else
        {
            if (Singleton<AdsManager>.Instance.showRevive)
            {
                ShowReviveVideoCheck(false, rank);
            }
            else
            {
                if (!Singleton<ProgressManager>.Instance.canReviveInGame)
                {
                    PlayerDies(rank);
                }
                else
                {
                    if (Singleton<TournamentManager>.Instance.isTournamentMatch)
                    {
                        Singleton<MenuManager>.Instance.OpenReviveCanvas(sentString, rank, false);
                    }
                    else
                    {
                        if (Singleton<SettingsManager>.Instance.normalModeRevive)
                        {
                            Singleton<MenuManager>.Instance.OpenReviveCanvas(sentString, rank, false);
                        }
                        else
                        {
                            PlayerDies(rank);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// win is true when the player is the last spinner left. On Android or iPhone, players without
    /// VIP or removed ads get the rewarded ad, with win passed along. Everyone else ends the match
    /// on a win or reaches the death screen on a loss.
    /// </summary>
    void ShowReviveVideoCheck(bool win, int rank)
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (!Singleton<DataManager>.Instance.GetIsVIP() && !Singleton<DataManager>.Instance.GetHasPurchasedRemoveAds())
            {
                Debug.Log("##### Revive video not shown in Editor mode but player doesnot have premium or no ads");
                Debug.Log("##### Revive Video will be shown here for lose");
                Singleton<AdsManager>.Instance.ShowRewarded(" ", false, null, false, false, true, win);
            }
            else
            {
                Debug.Log("##### Revive video not shown in Editor mode but player doesnot have premium or no ads");

                if (win)
                {
                    Singleton<MenuManager>.Instance.ClosePlayerDiesInstantCanvas();
                    Singleton<GameManager>.Instance.EndMatch(); //Fail Pop up
                }
                else
                {
                    PlayerDies(rank);
                }
            }
        }
        else
        {
            if (win)
            {
                if (!Singleton<DataManager>.Instance.GetIsVIP() && !Singleton<DataManager>.Instance.GetHasPurchasedRemoveAds())
                {
                    Debug.Log("##### Revive video not shown in Editor mode but player doesnot have premium or no ads");

                    Singleton<MenuManager>.Instance.ClosePlayerDiesInstantCanvas();
                    Singleton<GameManager>.Instance.EndMatch(); //Fail Pop up
                }
                else
                {
                    Debug.Log("##### Revive video not shown in Editor mode but player has premium or no ads");

                    Singleton<MenuManager>.Instance.ClosePlayerDiesInstantCanvas();
                    Singleton<GameManager>.Instance.EndMatch(); //Fail Pop up
                }
            }
            else
            {
                if (!Singleton<DataManager>.Instance.GetIsVIP() && !Singleton<DataManager>.Instance.GetHasPurchasedRemoveAds())
                {
                    Debug.Log("##### Revive video not shown in Editor mode but player doesnot have premium or no ads");

                    PlayerDies(rank);
                }
                else
                {
                    Debug.Log("##### Revive video not shown in Editor mode but player has premium or no ads");

                    PlayerDies(rank);
                }
            }
        }
    }

    /// <summary>
    /// Records end-of-game progress with the kill count and opens the death canvas. It reads the
    /// sentString field that Break set, not a parameter.
    /// </summary>
    void PlayerDies(int rank)
    {
        Singleton<ProgressManager>.Instance.SetEndGameProgress(0, Singleton<MenuManager>.Instance.KillCount);
        Singleton<MenuManager>.Instance.CloseInGameCanvas();
        Singleton<MenuManager>.Instance.OpenPlayerDiesInstantCanvas(sentString, rank.ToString());
    }

    /// <summary>
    /// Countdown callback for crown mode. The fresh player spinner must get StartForce, because
    /// only AI spinners launch themselves from Init.
    /// </summary>
    void OnSpawnPlayer()
    {
        Singleton<GameManager>.Instance.SpawnPlayer(false, 1f, 0);
        Singleton<PlayersManager>.Instance.currentPlayer.GetComponent<Spinner>().StartForce();
    }

    IEnumerator SpawnWithDelay(Spinner s)
    {
        if (s.controllerType == ControllerType.player)
        {
            Singleton<GameManager>.Instance.ReSpawnCountDown(OnSpawnPlayer);
        }

        yield return new WaitForSeconds(1);

        if (s.controllerType == ControllerType.AI)
        {
            // The AI is rebuilt at its start position with its current aiType, not its base type.
            // It passes false for move.
            Singleton<GameManager>.Instance.SpawnAI(s.startPosition, s._name, s.controllerType, s.aiType, s.playerColor, false);
        }
    }

    /// <summary>
    /// Spinner-on-spinner hits are handled in full here. The other spinner runs the same handler,
    /// so each side pushes the other and lays claim as killer. Ground, bounce and maxbounce
    /// contacts are checked separately after that.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (Singleton<GameManager>.Instance.gameState != GameManager.GameState.inGame)
        {
            return;
        }

        if (collision.gameObject.GetComponent<Spinner>())
        {
            contact = collision.contacts[0];

            enemy = collision.gameObject.GetComponent<Spinner>();

            // Experience is raised to at least 1 on both sides so the growth formulas below never
            // start from zero.
            experience = experience != 0 ? experience : 1;
            enemy.experience = enemy.experience != 0 ? enemy.experience : 1;

            m_speed = Mathf.Abs(rb.velocity.magnitude);
            e_speed = Math.Abs(enemy.rb.velocity.magnitude);

            if(Singleton<GameManager>.Instance.gameMode == GameManager.GameMode.Crown)
            {
                if (aiType == AIType.defansive && hasCrown)
                {
                    target = enemy.transform;
                }
            }

            // Only the faster of the two spawns the burst. Its size grows with experience, so 5
            // experience gives scale 2 × 1.5 = 3.
            if (m_speed > e_speed)
            {
                tempBurst = Instantiate(particleBurst, contact.point, Quaternion.identity);
                tempBurst.transform.localScale = Vector3.one * 2 * (1 + (experience / 10f));
            }

            if (Singleton<GameManager>.Instance.gameMode == GameManager.GameMode.Crown)
            {
                // Example: threshold 29 and experience 9 need a relative speed above 29 × 2 = 58
                // before a break is possible.
                if (collision.relativeVelocity.magnitude > (threshold * (1 + (experience / 9f))))
                {
                    if (controllerType == ControllerType.player && enemy.controllerType == ControllerType.AI)
                    {
                        // In player-versus-AI hits, a player who is not dragging loses a quarter
                        // of their own speed from the comparison, and the AI gains the same.
                        m_speed = !touchBegan ? m_speed - (speed / 4) : m_speed;
                        e_speed = !touchBegan ? e_speed + (enemy.speed / 4) : e_speed;
                    }
                    else if (controllerType == ControllerType.AI && enemy.controllerType == ControllerType.player)
                    {
                        m_speed = !enemy.touchBegan ? m_speed + (speed / 4) : m_speed;
                        e_speed = !enemy.touchBegan ? e_speed - (enemy.speed / 4) : e_speed;
                    }

                    // Experience counts as extra speed. Whoever still comes out ahead levels up
                    // and breaks the other, scattering the parts with a force of the loser's score
                    // divided by 1.7.
                    m_speed = m_speed + experience;
                    e_speed = e_speed + enemy.experience;

                    if (m_speed > e_speed)
                    {
                        UpdateExp(1);
                        enemy.Break(contact.point, e_speed / 1.7f, enemy);

                        if (controllerType == ControllerType.player)
                            Singleton<MenuManager>.Instance.KillCount++;
                    }
                }
            }
            
            vel = rb.velocity;
            StartCoroutine(SwitchCanMove3(enemy.experience / 20f));

            forceAmount = Singleton<SettingsManager>.Instance.physicsChange ? forceAmount : 8;
            // Rage and the experience gap shape this hit's push only; forceAmount keeps just the
            // growth from UpdateExp.
            float pushForce = Singleton<SettingsManager>.Instance.rageOn && inRageMode ? forceAmount * Singleton<SettingsManager>.Instance.rageForce : forceAmount;
            if (experience > enemy.experience)
            {
                // Example: forceAmount 8 with experience 10 against 4 pushes at 8.5. With 4
                // against 10 it pushes at 7.5.
                pushForce += experience / 20f;
            }
            else if (experience < enemy.experience)
            {
                pushForce -= enemy.experience / 20f;
            }
            // The impulse goes to the other body along the negated contact normal, flattened to
            // the horizontal plane.
            collision.transform.GetComponent<Rigidbody>().AddForce(new Vector3(-contact.normal.x * pushForce, 0, -contact.normal.z * pushForce), ForceMode.Impulse);

            ChangeKiller(enemy);

            ChangeAIType();
        }

        // Touching ground counts as a fall. The last spinner to hit this one gets the experience
        // and the kill.
        if (collision.gameObject.CompareTag("ground"))
        {
            if (killer != null)
            {
                killer.UpdateExp(1);
                if (killer.controllerType == ControllerType.player)
                    Singleton<MenuManager>.Instance.KillCount++;
            }

            Break(spinner.position, 10f, this);
        }

        // Bumpers push back along the contact normal, 5 for bounce and 9 for maxbounce. Steering
        // is locked for 0.3 s so the push takes effect.
        if (collision.gameObject.CompareTag("bounce") && Singleton<GameManager>.Instance.gameState == GameManager.GameState.inGame)
        {
            bounceContact = collision.contacts[0];
            StartCoroutine(SwitchCanMove());
            rb.AddForce(new Vector3(bounceContact.normal.x * 5, 0, bounceContact.normal.z * 5), ForceMode.Impulse);
            ChangeAIType();
        }

        if (collision.gameObject.CompareTag("maxbounce") && Singleton<GameManager>.Instance.gameState == GameManager.GameState.inGame)
        {
            bounceContact = collision.contacts[0];
            StartCoroutine(SwitchCanMove());
            rb.AddForce(new Vector3(bounceContact.normal.x * 9, 0, bounceContact.normal.z * 9), ForceMode.Impulse);
            ChangeAIType();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("ramp") && Singleton<GameManager>.Instance.gameState == GameManager.GameState.inGame)
        {
            StartCoroutine(SwitchCanMove());
            // Ramps throw the spinner along the ramp's forward axis with a fixed impulse of 30.
            rb.AddForce(other.transform.forward * 30, ForceMode.Impulse);
        }
    }

    void ChangeKiller(Spinner s)
    {
        s.killer = this;
    }

    /// <summary>
    /// In battle royale, leaving the out trigger counts as falling off the arena, with the same
    /// credit rules as touching ground.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        if (Singleton<GameManager>.Instance.gameMode == GameManager.GameMode.BattleRoyale)
        {
            if (other.CompareTag("out"))
            {
                if (killer != null)
                {
                    killer.UpdateExp(1);
                    if (killer.controllerType == ControllerType.player)
                        Singleton<MenuManager>.Instance.KillCount++;
                }

                Break(spinner.position, 10f, this);
            }
        }
    }

    int NextAITypeID;

    /// <summary>
    /// Runs after every spinner hit and bumper contact. With rage on, it clears the rage state and
    /// puts speed back to baseSpeed. The player gets haptics and an empty rage bar. An AI draws a
    /// random new type, adjusts its speed against its base type, and picks a new target.
    /// </summary>
    public void ChangeAIType()
    {
        if (Singleton<SettingsManager>.Instance.rageOn)
        {
            rageTimer = 0;
            inRageMode = false;
            speed = baseSpeed;

            if (particleRage != null && rageParticleSystem != null)
            {                
                rageParticleSystem.mainParticle.Stop();
            }
        }

        if (controllerType == ControllerType.player)
        {
            Singleton<GameManager>.Instance.Vibrate(HapticTypes.MediumImpact);

            Singleton<MenuManager>.Instance.rageFiller.fillAmount = 0;
            Singleton<MenuManager>.Instance.RageAnimationStop();
        }
        else
        {
            NextAITypeID = Singleton<SettingsManager>.Instance.GetRandomAITYPE();

            switch(NextAITypeID)
            {
                case 0:
                    aiType = AIType.offansive;

                    // A base-aggressive spinner switching to offansive moves at half its base
                    // speed. Base types not named in a case keep whatever speed they currently
                    // have.
                    if (baseType == AIType.aggresive || baseType == AIType.aggresive2)
                        speed = baseSpeed / 2;

                    if (baseType == AIType.offansive)
                        speed = baseSpeed;

                    break;
                case 1:
                    aiType = AIType.aggresive;

                    // Slow base types double their base speed to keep up when turning aggressive.
                    // For example, baseSpeed 3.2 becomes 6.4.
                    if (baseType == AIType.offansive || baseType == AIType.center)
                        speed = baseSpeed * 2;

                    if (baseType == AIType.aggresive)
                        speed = baseSpeed;

                    break;
                case 2:
                    aiType = AIType.aggresive2;

                    if (baseType == AIType.offansive || baseType == AIType.center)
                        speed = baseSpeed * 2;

                    if (baseType == AIType.aggresive2)
                        speed = baseSpeed;

                    break;
                case 3:
                    aiType = AIType.center;

                    // A base-aggressive spinner switching to center uses a fixed speed of 5.6
                    // instead of a multiple of its base speed.
                    if (baseType == AIType.aggresive || baseType == AIType.aggresive2)
                        speed = 5.6f;

                    if (baseType == AIType.center)
                        speed = baseSpeed;

                    break;
                default:
                    aiType = AIType.offansive;
                    break;
            }
            
            PickATarget();
        }
    }
}

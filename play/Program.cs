/*
 * Drives the game from a console. Main reads lines from standard input and hands each to
 * Host.Execute, which parses it into a command that either acts on the built scene's UI and
 * pointer input or prints a text snapshot of it. Every action ends with Engine.Step or Engine.Run,
 * so its effects are in place before the next command is read. Host keeps the Scene returned by
 * SceneBuilder.Build. The button and input registries and the manager references in that Scene are
 * what press, cell, drag and show look up.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The console host: builds the scene, runs the engine loop and turns commands into taps and drags.
public class Host
{
	/// <summary>
	/// Returned for an unknown command, a wrong argument count, or a number that fails to parse.
	/// </summary>
	public const string Help = "commands: press NAME [ARG] | cell N | drag DX DY SECONDS | wait SECONDS | show | quit";

	public Scene scene;

	public Host(GameManager.GameMode mode)
	{
		scene = SceneBuilder.Build(mode);
		// The first frame runs Startup.Start (loader, data, GameManager.Init); a second settles the menu.
		Engine.Run(1f);
	}

	/// <summary>
	/// Parses with the invariant culture, so "1.5" is read the same whatever the machine's locale.
	/// </summary>
	static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	public string Execute(string line)
	{
		// Splits into at most three parts, and the third keeps the rest of the line. "press
		// displayField Bob Smith" becomes ["press", "displayField", "Bob Smith"]. "drag 10 -5 0.5"
		// becomes ["drag", "10", "-5 0.5"].
		string[] a = (line ?? "").Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) return "";
		try
		{
			switch (a[0])
			{
				case "press" when a.Length >= 2:
					// A missing argument is passed as null, so Press then leaves an input field's
					// text unchanged.
					return Press(a[1], a.Length > 2 ? a[2] : null);
				case "cell" when a.Length == 2:
					// A non-numeric N throws FormatException, which falls through to Help.
					return Cell(int.Parse(a[1]));
				// The drag guard checks that the third part holds exactly two space-separated
				// values. For "drag 10 -5 0.5" that gives DX 10, DY -5 and 0.5 seconds.
				case "drag" when a.Length == 3 && a[2].Split(' ').Length == 2:
					string[] r = a[2].Split(' ');
					return Drag(F(a[1]), F(r[0]), F(r[1]));
				case "wait" when a.Length == 2:
					Engine.Run(F(a[1]));
					return "waited " + a[1] + " s";
				case "show":
					return Show();
				case "quit":
					return "bye";
			}
		}
		catch (FormatException)
		{
		}
		// Also reached when a case's guard fails, e.g. "cell" with no number.
		return Help;
	}

	string Press(string name, string arg)
	{
		// Input fields are looked up before buttons, so a field name takes precedence over a
		// button handler of the same name.
		if (scene.inputs.TryGetValue(name, out InputField field))
		{
			if (arg != null) field.text = arg;
			// onEndEdit gets the field's current text whether or not an argument replaced it.
			Invoke(field.gameObject, () => field.onEndEdit.Invoke(field.text));
			Engine.Step();
			return "entered " + name + " = " + field.text;
		}
		if (!scene.buttons.TryGetValue(name, out List<Button> buttons))
			return "no button " + name;
		// Several buttons can share a handler name (the three No Ads buttons, the two Continue
		// buttons). The first one active in the hierarchy, in registration order, is tapped. If
		// none is active, Find yields null and Click reports the name as hidden.
		return Click(buttons.Find(b => b.gameObject.activeInHierarchy), name);
	}

	// A finger reaches only a button that is shown.
	string Click(Button button, string name)
	{
		// Checked in this order, so a hidden button is reported as hidden even if it is also not
		// interactable.
		if (button == null || !button.gameObject.activeInHierarchy) return name + " is hidden";
		if (!button.interactable) return name + " is not interactable";
		Invoke(button.gameObject, () => button.onClick.Invoke());
		Engine.Step();
		return "pressed " + name;
	}

	// Runs a click as the EventSystem would: the pressed object is selected while its listeners run.
	static void Invoke(GameObject selected, Action action)
	{
		// Listeners that read the EventSystem's selected object see the pressed one. An exception
		// they throw is logged rather than ending the console session, and the selection is
		// cleared in either case.
		EventSystem.current.SetSelectedGameObject(selected);
		try { action(); }
		catch (Exception e) { Debug.LogException(e); }
		EventSystem.current.SetSelectedGameObject(null);
	}

	string Cell(int n)
	{
		Transform holder = scene.menu.storeCellHolder;
		// N indexes the cells currently parented under storeCellHolder. With 6 cells, "cell 7"
		// returns "no cell 7 (6 cells)" and taps nothing.
		if (n < 0 || n >= holder.childCount) return "no cell " + n + " (" + holder.childCount + " cells)";
		return Click(holder.GetChild(n).GetComponent<Button>(), "cell " + n);
	}

	string Drag(float dx, float dy, float seconds)
	{
		// The press starts at the screen centre, and one step lets the game see the button go down
		// there. The pointer then moves by (DX, DY) and is held there for the given seconds.
		var centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
		Input.mousePosition = centre;
		Input.SetMouseButton(0, true);
		Engine.Step();
		Input.mousePosition = centre + new Vector3(dx, dy, 0);
		Engine.Run(seconds);
		// Read while the button is still held, before the release step.
		bool joystick = scene.menu.joyHolder.activeInHierarchy;
		Input.SetMouseButton(0, false);
		Engine.Step();
		return "dragged " + dx + "," + dy + " for " + seconds + " s" + (joystick ? " (joystick shown)" : "");
	}

	static string V(Vector3 v) => string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0}, {2:0.0})", v.x, v.y, v.z);

	public string Show()
	{
		var sb = new StringBuilder();
		GameManager g = scene.game;
		// The header uses the engine's Time.time, so it reflects every step and wait run so far.
		sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "time {0:0.00} s, mode {1}, state {2}", Time.time, g.gameMode, g.gameState));
		foreach (GameObject root in scene.uiRoots)
			ShowUI(sb, root.transform, 0);

		PlayersManager pm = scene.players;
		sb.AppendLine("spinners:");
		// Active players come first, then spinner chunks not already listed, so a spinner in both
		// lists is printed once.
		var all = new List<GameObject>(pm.players);
		foreach (GameObject c in pm.spinnerChunks)
			if (!all.Contains(c)) all.Add(c);
		foreach (GameObject go in all)
		{
			// Skips entries whose objects have been destroyed, which Unity's null comparison
			// treats as null.
			if (go == null) continue;
			Spinner sp = go.GetComponent<Spinner>();
			// A name counts as shown only when its holder is active and its MeshRenderer is
			// enabled.
			bool nameShown = sp.nameHolder.gameObject.activeInHierarchy && sp.nameHolder.GetComponent<MeshRenderer>().enabled;
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "  {0}{1} pos {2} yaw {3:0} scale {4:0.00} broken {5} exp {6} trail {7} name {8}{9}{10}",
				sp._name, go == pm.currentPlayer ? " (player)" : "", V(go.transform.position), go.transform.eulerAngles.y, go.transform.localScale.x,
				sp.isBroken, sp.experience, sp.trail != null && sp.trail.enabled ? "on" : "off", nameShown ? "shown" : "hidden",
				sp.hasCrown ? " crown" : "", sp.isBroken ? " rank " + sp.rank : ""));
		}
		sb.Append("indicator:");
		foreach (Transform t in scene.indicator.targets)
			sb.Append(t == null ? " (gone)" : " " + t.name + " " + V(t.position));
		return sb.ToString();
	}

	// Active panels and canvases as sections, their active texts as "name: text".
	void ShowUI(StringBuilder sb, Transform t, int depth)
	{
		// An inactive object hides its whole subtree, so nothing beneath it is printed.
		if (!t.gameObject.activeInHierarchy) return;
		string pad = new string(' ', depth * 2);
		if (scene.panels.Contains(t.gameObject))
		{
			Vector3 p = t.localPosition;
			// A panel moved 1000 or more units away on x or y is reported as off screen, and its
			// children are not walked. The store panel parked at y -1450 and the double coin panel
			// at x -1150 start this way. The notification panel at y 250 does not.
			if (Mathf.Abs(p.x) >= 1000 || Mathf.Abs(p.y) >= 1000)
			{
				sb.AppendLine(pad + "[" + t.name + "] (off screen)");
				return;
			}
			sb.AppendLine(pad + "[" + t.name + "]");
			depth++;
			pad += "  ";
		}
		Text text = t.GetComponent<Text>();
		if (text != null)
		{
			// A Text whose parent is a non-interactable Button is flagged, because button labels
			// are the Text children that Btn creates.
			Button b = t.parent != null ? t.parent.GetComponent<Button>() : null;
			sb.AppendLine(pad + t.name + ": " + text.text.Replace("\n", " | ") + (b != null && !b.interactable ? " (not interactable)" : ""));
		}
		Image image = t.GetComponent<Image>();
		if (image != null && image.sprite != null)
			sb.AppendLine(pad + t.name + ": (" + image.sprite.name + ")");
		InputField field = t.GetComponent<InputField>();
		if (field != null)
			sb.AppendLine(pad + t.name + ": [" + field.text + "]");
		Cell cell = t.GetComponent<Cell>();
		if (cell != null)
		{
			// The cell is named by its sibling index, the same number `cell N` takes. Its lock,
			// selected and new children are reported as flags.
			sb.AppendLine(pad + "cell " + t.GetSiblingIndex() + ": " + cell.skuID + (cell.lockObject.activeSelf ? " locked" : "")
				+ (cell.selectedIndicator.activeSelf ? " selected" : "") + (cell.usedDisplay.activeSelf ? " new" : ""));
			// Returns early so the cell's own images and label are not printed again line by line.
			return;
		}
		for (int i = 0; i < t.childCount; i++)
			ShowUI(sb, t.GetChild(i), depth);
	}
}

public static class Program
{
	public static void Main(string[] args)
	{
		var mode = GameManager.GameMode.BattleRoyale;
		// Stops one short of the end so "--mode" always has a value after it. The value is matched
		// ignoring case.
		for (int i = 0; i + 1 < args.Length; i++)
			if (args[i] == "--mode")
				mode = Enum.Parse<GameManager.GameMode>(args[i + 1], true);

		var host = new Host(mode);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string output = host.Execute(line);
			// Empty results are not printed, so a blank input line produces no output.
			if (output.Length > 0) Console.WriteLine(output);
			// The loop ends only on a line that is exactly "quit" once trimmed, after "bye" has
			// been printed.
			if (line.Trim() == "quit") break;
		}
	}
}

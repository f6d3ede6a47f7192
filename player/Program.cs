// The player: the host's part, in place of the engine's player. It builds the scenes (Scenes.cs), runs
// frames, takes typed commands one a line and prints the screen's texts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Static driver over EngineHost: Start runs the game to its main menu, Execute turns a typed line
/// into calls on the loaded scene's components, and Show renders the active objects as text. Every
/// lookup reads EngineHost.AllObjects when it is called, so it follows whichever scene is loaded.
/// </summary>
public static class Player
{
	/// <summary>
	/// Seconds of game time per RunFrame. Start, Settle and wait all step by it, so wait 1 runs
	/// about 20 frames.
	/// </summary>
	public const float FrameTime = 0.05f;

	public const string Help = @"commands:
  show                                 print the screen: pop-ups, panels, texts, balances, the board
  tap <Type>[#n] <method> [args...]    call what a button calls: a method of the n-th active object (from 0)
                                       of that component, e.g. tap UIManager onTapOnStory, tap PackButton#1 clickOnPack
                                       (not the game state EstadoJuego, nor the engine's or stand-ins' components)
  swipe <row> <col> <row> <col>        press on the first board cell, pass over the line to the last, release
  back                                 press the back key
  wait <seconds>                       let the game run
  list <Type>                          the active objects of a component, with their numbers
  quit                                 end";

	/// <summary>Starts the game anew, as the engine's player does: the Start scene, until the main menu.</summary>
	public static void Start()
	{
		EngineHost.Reset();
		Parse.ParseUser.LogOut();
		FB.LogOut();
		Social.ResetService();
		SponsorPay.SponsorPayPluginMonoBehaviour.ResetPlugin();
		Scenes.Register();
		Application.LoadLevel("Start");
		EngineHost.EndOfFrame();
		// At most 20 frames, one second of game time, for the Start scene to reach MainMenu. If it
		// has not got there, Start goes on to the settle frames anyway.
		for (int i = 0; i < 20 && Application.loadedLevelName != "MainMenu"; i++) {
			EngineHost.RunFrame(FrameTime);
		}
		Settle();
	}

	/// <summary>A few frames, so that scene loads, starts and next-frame callbacks are done.</summary>
	private static void Settle()
	{
		for (int i = 0; i < 4; i++) {
			EngineHost.RunFrame(FrameTime);
		}
	}

	public static void Main(string[] args)
	{
		Console.OutputEncoding = Encoding.UTF8;
		Console.WriteLine("Word search player. Type 'help' for the commands.");
		Start();
		Console.WriteLine(Show());
		string line;
		// The game's own quit request is checked before each read, so the loop ends after the
		// command that raised it has printed. End of input ends the loop too.
		while (!EngineHost.quitRequested && (line = Console.ReadLine()) != null) {
			if (line.Trim() == "quit") {
				break;
			}
			string output = Execute(line);
			if (output.Length > 0) {
				Console.WriteLine(output);
			}
		}
	}

	/// <summary>Runs one command and returns what it prints besides the stand-ins' lines.</summary>
	public static string Execute(string line)
	{
		string[] words = line.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		// Blank lines and lines starting with # run nothing, so commented lines in piped input are
		// skipped.
		if (words.Length == 0 || words[0].StartsWith("#")) {
			return string.Empty;
		}
		string scene = Application.loadedLevelName;
		string result = string.Empty;
		// Parse errors, missing arguments and exceptions from a tapped method all land in the
		// catch, so a bad line never ends the loop.
		try {
			switch (words[0]) {
			// help, show, list and unknown words return before Settle, so they advance no game
			// time.
			case "help":
				return Help;
			case "show":
				return Show();
			case "tap":
				result = Tap(words);
				break;
			case "swipe":
				// Every word after swipe is parsed as an int; fewer than four throw inside Swipe
				// and reach the catch.
				result = Swipe(words.Skip(1).Select(int.Parse).ToArray());
				break;
			case "back":
				EngineHost.PressKey(KeyCode.Escape);
				break;
			case "wait":
				float seconds = float.Parse(words[1], CultureInfo.InvariantCulture);
				// Whole frames run until their sum reaches seconds: wait 0 runs none, and wait
				// 0.05 runs one.
				for (float t = 0; t < seconds; t += FrameTime) {
					EngineHost.RunFrame(FrameTime);
				}
				break;
			case "list":
				// The numbers index the same Active list as tap does, so PackButton#2 from list
				// PackButton is the object that tap PackButton#2 reaches.
				return string.Join("\n", Active(words[1]).Select((c, i) => words[1] + "#" + i + " " + Describe(c)));
			default:
				return "unknown command: " + words[0] + " (type 'help')";
			}
		} catch (Exception e) {
			EngineHost.Report(e is TargetInvocationException ? e.InnerException : e);
		}
		// Settle follows every state-changing command, failed ones too, so next-frame callbacks
		// and scene loads finish before the result returns.
		Settle();
		if (Application.loadedLevelName != scene) {
			result += (result.Length > 0 ? "\n" : string.Empty) + "== scene " + Application.loadedLevelName + " ==";
		}
		return result;
	}

	/// <summary>
	/// Collects components of the named type on objects active in the hierarchy, in AllObjects
	/// order. GetComponent(string) gives at most one per object, and the cast means the name must
	/// be a Behaviour type.
	/// </summary>
	private static List<Component> Active(string typeName)
	{
		List<Component> found = new List<Component>();
		foreach (GameObject go in EngineHost.AllObjects()) {
			if (!go.activeInHierarchy) {
				continue;
			}
			Component c = go.GetComponent(typeName);
			if (c != null && ((Behaviour)c).enabled) {
				found.Add(c);
			}
		}
		return found;
	}

	private static string Tap(string[] words)
	{
		string[] target = words[1].Split('#');
		// PackButton#1 gives index 1; with no # the first match is used.
		int index = target.Length > 1 ? int.Parse(target[1]) : 0;
		List<Component> found = Active(target[0]);
		if (index >= found.Count) {
			return "no active " + words[1];
		}
		Component c = found[index];
		// The game's scripts are declared outside any namespace, so a namespace marks an engine or
		// library component.
		if (c is EstadoJuego || c.GetType().Namespace != null) {
			return "tap reaches the game's buttons only, not " + target[0];
		}
		string[] args = words.Skip(3).ToArray();
		// Takes the first public method, in GetMethods' order, that has this name and exactly this
		// many parameters.
		MethodInfo method = c.GetType().GetMethods().FirstOrDefault(m => m.Name == words[2] && m.GetParameters().Length == args.Length);
		if (method == null) {
			return target[0] + " has no method " + words[2] + " with " + args.Length + " arguments";
		}
		// Each text argument becomes its parameter's type using the invariant culture, e.g. "3"
		// becomes 3 for an int. A failed conversion throws and is reported.
		object[] values = method.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
		method.Invoke(c, values);
		return string.Empty;
	}

	private static BoardLetter Cell(int row, int col)
	{
		return Active("BoardLetter").Cast<BoardLetter>().FirstOrDefault(b => b.getRow() == row && b.getCol() == col);
	}

	/// <summary>As the letters report a finger: pressed on the first, over each cell of the line, released.</summary>
	private static string Swipe(int[] cells)
	{
		BoardLetter first = Cell(cells[0], cells[1]);
		if (first == null) {
			return "no board cell " + cells[0] + " " + cells[1];
		}
		// The line steps by the sign of each difference, as many times as the larger span: 2 3 2 7
		// gives four steps, over (2,4) to (2,7).
		int rows = cells[2] - cells[0];
		int cols = cells[3] - cells[1];
		int steps = Math.Max(Math.Abs(rows), Math.Abs(cols));
		// Press and release both go to the first cell. isValidWord goes to each later cell, the
		// last included, skipping cells that are missing.
		first.clickOnWord();
		for (int i = 1; i <= steps; i++) {
			BoardLetter over = Cell(cells[0] + Math.Sign(rows) * i, cells[1] + Math.Sign(cols) * i);
			if (over != null) {
				over.isValidWord();
			}
		}
		first.clickReleased();
		return string.Empty;
	}

	private static string Describe(Component c)
	{
		List<string> texts = new List<string>();
		foreach (Text t in c.gameObject.GetComponentsInChildren<Text>(false)) {
			if (t.enabled && t.text.Length > 0) {
				texts.Add(t.text);
			}
		}
		Image flag = c.GetComponent<Image>();
		if (c is LanguageButton && flag.sprite != null) {
			texts.Add(flag.sprite.name);
		}
		LevelButton level = c as LevelButton;
		// Story ids are at least 1000 (pack * 1000 + index). The type is the sprite name after its
		// last underscore, so icon_blitz gives blitz, and the full ink icon wins over the filled
		// one.
		if (level != null && level.levelId >= 1000) {
			string ink = level.fullAndClosedInkIcon.gameObject.activeSelf ? "full" : level.filledInkIcon.gameObject.activeSelf ? "some" : "none";
			texts.Insert(0, "(level " + level.levelId + ", " + level.levelTypeIcon.sprite.name.Substring(level.levelTypeIcon.sprite.name.LastIndexOf('_') + 1) + ", ink " + ink + ")");
		} else if (level != null) {
			texts.Insert(0, "(level " + level.levelId + ")");
		}
		PackButton pack = c as PackButton;
		if (pack != null && pack.packId == -10) {
			texts.Insert(0, "(arcade)");
		} else if (pack != null) {
			bool open = pack.letterIcon != null && pack.letterIcon.enabled;
			// The Scrollbar size, 0 to 1, prints as a truncated percent: 0.755 gives 75.
			texts.Insert(0, "(pack " + pack.packId + (open ? ", open, ink " + (int)(pack.letterIcon.GetComponent<Scrollbar>().size * 100) + "%" : ", locked") + ")");
		}
		return string.Join(" | ", texts);
	}

	/// <summary>The screen: every active object with texts, the buttons numbered for tap, and the board's grid.</summary>
	public static string Show()
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendLine("== " + Application.loadedLevelName + " ==");
		foreach (GameObject go in EngineHost.AllObjects()) {
			if (go.transform.parent == null && go.activeInHierarchy) {
				ShowObject(go, sb, 0);
			}
		}
		DisplayWords words = Active("DisplayWords").Cast<DisplayWords>().FirstOrDefault();
		List<BoardLetter> cells = Active("BoardLetter").Cast<BoardLetter>().ToList();
		if (cells.Count > 0) {
			int rows = cells.Max(b => b.getRow()) + 1;
			int cols = cells.Max(b => b.getCol()) + 1;
			// Column numbers are taken mod 10 to stay one character wide: column 12 prints 2.
			sb.AppendLine("board:  " + string.Join(" ", Enumerable.Range(0, cols).Select(c => (c % 10).ToString())));
			for (int r = 0; r < rows; r++) {
				// Six padded digits and ": " match the eight characters of "board:  ", so the
				// letters sit under their column digits.
				sb.Append(r.ToString().PadLeft(6) + ": ");
				for (int c = 0; c < cols; c++) {
					BoardLetter cell = cells.FirstOrDefault(b => b.getRow() == r && b.getCol() == c);
					sb.Append((cell == null ? " " : cell.getValue()) + " ");
				}
				sb.AppendLine();
			}
		}
		if (words != null && words.getWords() != null) {
			List<string> state = new List<string>();
			WordFind[] found = words.getWordClassArray();
			for (int i = 0; i < found.Length; i++) {
				state.Add(found[i].GetComponent<Text>().text + (found[i].isFound() ? " (found)" : string.Empty));
			}
			sb.AppendLine("words to find: " + string.Join(", ", state));
		}
		return sb.ToString().TrimEnd();
	}

	/// <summary>
	/// Objects with one of these components print as one numbered line built by Describe, and their
	/// children are not walked.
	/// </summary>
	private static readonly string[] Numbered = { "PackButton", "LevelButton", "ShopPackButton", "AchievementButton", "LanguageButton", "PowerUp" };

	private static void ShowObject(GameObject go, StringBuilder sb, int depth)
	{
		Animator slide = go.GetComponent<Animator>();
		// Letters and words are left to the grid and the words line. An Animator that is disabled
		// or has isHidden set hides the object together with its whole subtree.
		if (go.GetComponent<BoardLetter>() != null || go.GetComponent<WordFind>() != null || (slide != null && (!slide.enabled || slide.GetBool("isHidden")))) {
			return;
		}
		foreach (string type in Numbered) {
			Component c = go.GetComponent(type);
			if (c != null) {
				sb.AppendLine(new string(' ', depth * 2) + type + "#" + Active(type).IndexOf(c) + " " + Describe(c));
				return;
			}
		}
		Text text = go.GetComponent<Text>();
		// A panel is a non-root object with children and no MonoBehaviour; it prints by name even
		// without text.
		bool isPanel = go.transform.childCount > 0 && depth > 0 && go.GetComponent<MonoBehaviour>() == null;
		if (text != null && text.enabled && text.text.Length > 0) {
			sb.AppendLine(new string(' ', depth * 2) + go.name + ": " + text.text);
		} else if (isPanel || go.GetComponent<TutorialController>() != null || go.name.EndsWith("PopUp") || go.name == "GreyMask") {
			sb.AppendLine(new string(' ', depth * 2) + "[" + go.name + "]");
		}
		foreach (Transform child in go.transform) {
			if (child.gameObject.activeSelf) {
				ShowObject(child.gameObject, sb, depth + 1);
			}
		}
	}
}

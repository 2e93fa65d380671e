// Does the engine's part: builds the Menu and Restaurant scenes in code and plays typed input, one step a line.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Game's methods work on the engine's static state in Engine and Time, so Load must run before any
/// Step, and each Load starts the same lists over.
/// </summary>
public static class Game {
	/// <summary>
	/// The invariant culture keeps '.' as the decimal mark on any machine, so "mouse=400.5,300"
	/// parses and printed values read like "1.20".
	/// </summary>
	static readonly CultureInfo invariant = CultureInfo.InvariantCulture;

	public static void Main() {
		Load();
		// Reading stops at the end of input or after a step in which a script called
		// Application.Quit, so no line is read after the Exit button.
		for (string line; !Engine.quit && (line = Console.ReadLine()) != null; )
			Console.WriteLine(Step(line));
	}

	// a fresh start in the menu
	public static void Load() {
		// Dropping earlier objects lets a second Load, as each test does, start from an empty
		// scene; the levels and prefabs entries are simply overwritten.
		Engine.objects.Clear();
		Engine.quit = false;
		// Frame multiplies each step's seconds by timeScale, so a scale left by an earlier game
		// would slow this one.
		Time.timeScale = 1;
		Engine.levels["Menu"] = Menu;
		Engine.levels["Restaurant"] = Restaurant;
		foreach (string dish in new[] { "Plate", "Cup" }) {
			// missing art: a blank dish
			var prefab = Box(dish, null, 0, 0, 0, 0.2f, false);
			prefab.tag = "PickupObject";
			// The prefabs are inactive so they neither show, collide nor trigger; Resources.Load
			// hands them out and Object.Instantiate makes active copies of them.
			prefab.SetActive(false);
			Engine.prefabs[dish] = prefab;
		}
		// LoadLevel only records the name: this zero-second Frame builds the menu at its end with
		// no game time passing, and the menu's scripts start on the first Step.
		Application.LoadLevel("Menu");
		Engine.Frame(0);
	}

	// an optional frame count, then words; the step plays that many frames of 1/50 s
	public static string Step(string line) {
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// A leading number is the frame count and matches none of the cases below, so it is
		// skipped as a word: "40 Vertical=1" plays 40 frames, 0.8 s, and any other first word
		// means one frame.
		int frames = words.Length > 0 && int.TryParse(words[0], out int count) ? count : 1;
		bool[] click = new bool[2], hold = new bool[2];
		// Axes last only for the step that names them, while the mouse position set below stays
		// for later steps.
		Engine.axes.Clear();
		foreach (string word in words) {
			string[] pair = word.Split('=');
			if (pair[0] == "mouse") {
				string[] at = pair[1].Split(',');
				Engine.mouse = new Vector3(float.Parse(at[0], invariant), float.Parse(at[1], invariant), 0);
			}
			else if (pair.Length == 2)
				Engine.axes[pair[0]] = float.Parse(pair[1], invariant);
			else if (word.StartsWith("click") || word.StartsWith("hold")) {
				// The word's last character picks the button: "click1" and "hold1" both hold the
				// right button through every frame of the step, and click also counts as a press,
				// given to the first frame only.
				hold[word[^1] - '0'] = true;
				click[word[^1] - '0'] |= word[0] == 'c';
			}
			else if (word == "drop")
				Drop();
		}
		for (int i = 0; i < frames && !Engine.quit; i++) {
			for (int button = 0; button < 2; button++) {
				Engine.held[button] = hold[button];
				Engine.pressed[button] = click[button] && i == 0;
			}
			Engine.keys.Clear();
			// Like a click, E is down only in the step's first frame.
			if (words.Contains("E") && i == 0)
				Engine.keys.Add(KeyCode.E);
			Engine.Frame(0.02f);
		}
		return Show() + (Engine.quit ? "\nquit" : "");
	}

	// stands in for the rigid-body physics: one dish on the Tray is knocked off, out of the tray's trigger
	static void Drop() {
		// Only a dish whose direct parent is the Tray counts, and the first in creation order is
		// taken.
		var dish = Engine.objects.Find(o => o.tag == "PickupObject" && o.transform.parent?.gameObject.name == "Tray");
		// A 0.2 dish touches the 0.6 detector only within 0.4 of its centre on each axis, so 2
		// units along world x take it out, and the next frame's trigger check sends OnTriggerExit;
		// this runs while the words are read, before the step's frames.
		if (dish != null)
			dish.transform.position = dish.transform.position + new Vector3(2, 0, 0);
	}

	static string Show() {
		// Objects show in creation order; inactive ones and those Shows gives null for are left
		// out.
		var shown = Engine.objects.Where(o => o.activeInHierarchy).Select(Shows).Where(s => s != null);
		return Application.loadedLevelName + " t=" + F(Time.time) + ": " + string.Join("; ", shown);
	}

	/// <summary>
	/// The checks run in order and the first match wins, so a text mesh shows its text even on a
	/// button; a sound shows only while playing. Example: the panic bar gives "Panic: 0.00".
	/// </summary>
	static string Shows(GameObject o) {
		Vector3 p = o.transform.position;
		if (o.GetComponent<tk2dTextMesh>() is tk2dTextMesh text)
			return o.name + ": " + text.text;
		if (o.GetComponent<tk2dUIProgressBar>() is tk2dUIProgressBar bar)
			return o.name + ": " + F(bar.Value);
		if (o.tag == "MenuButton" || o.GetComponent<HUDScaleUp>() != null)
			return o.name + " scale " + F(o.transform.localScale.x);
		if (o.GetComponent<PlayerController>() != null || o.GetComponent<IconRotator>() != null)
			return o.name + " at (" + F(p.x) + ", " + F(p.y) + ", " + F(p.z) + ")";
		return o.GetComponent<AudioSource>()?.isPlaying == true ? o.name + " playing" : null;
	}

	// no "-0.00"
	static string F(float value) => (MathF.Round(value, 2) + 0f).ToString("F2", invariant);

	static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0) {
		var o = new GameObject(name);
		// The parent is set before localPosition, so x, y and z are relative to the parent.
		o.transform.parent = parent?.transform;
		o.transform.localPosition = new Vector3(x, y, z);
		return o;
	}

	static GameObject Box(string name, GameObject parent, float x, float y, float z, float scale, bool trigger) {
		var o = Make(name, parent, x, y, z);
		o.transform.localScale = new Vector3(scale, scale, scale);
		// The collider is a box the size of localScale, so scale sets both size and hit area.
		o.AddComponent<Collider>().isTrigger = trigger;
		return o;
	}

	static T Button<T>(string name, GameObject menu, float y) where T : Component, new() {
		// Every button is a solid 1-unit box at x 0 and z 0, placed by y.
		var button = Box(name, menu, 0, y, 0, 1, false);
		button.tag = "MenuButton";
		return button.AddComponent<T>();
	}

	static tk2dTextMesh Text(string name, GameObject parent) => Make(name, parent).AddComponent<tk2dTextMesh>();

	static AudioSource Sound(string name, float length) {
		var sound = Make(name).AddComponent<AudioSource>();
		sound.length = length;
		return sound;
	}

	static Camera MainCamera(GameObject parent, float y, float z) {
		var camera = Make("Camera", parent, 0, y, z);
		camera.tag = "MainCamera";
		return camera.AddComponent<Camera>();
	}

	static void Menu() {
		// The camera is 10 units in front of the buttons: mouse y 352 is 52 pixels above centre,
		// 52 × tan 30° / 300 ≈ 0.1 per unit of depth, which at depth 10 hits y ≈ 1, Play; 300 hits
		// HowTo at 0 and 248 Exit at -1, where Back also sits.
		MainCamera(null, 0, -10);
		var mainMenu = Make("MainMenu");
		var howToPlay = Make("HowToPlay");
		// The how-to page starts hidden; HowTo and Back are each given the page they leave and the
		// page they show.
		howToPlay.SetActive(false);
		Button<LevelButton>("Play", mainMenu, 1).levelName = "Restaurant";
		var howTo = Button<GameObjectButton>("HowTo", mainMenu, 0);
		howTo.currentMenu = mainMenu;
		howTo.newMenu = howToPlay;
		Button<ExitButton>("Exit", mainMenu, -1);
		var back = Button<GameObjectButton>("Back", howToPlay, -1);
		back.currentMenu = howToPlay;
		back.newMenu = mainMenu;
	}

	/// <summary>
	/// The course runs along z: table at 5, spill at 10 and kitchen at 15, all trigger boxes at y
	/// 1, over a floor box of 40 centred at y -20, so its top is at y 0 and it spans z -10 to 30.
	/// </summary>
	static void Restaurant() {
		var world = Make("World");
		Box("Floor", world, 0, -20, 10, 40, false);
		var player = Make("Player", null, 0, 1, 0);
		player.tag = "Player";
		var controller = player.AddComponent<PlayerController>();
		controller.playerSpeed = 5;
		controller.fallSpeed = 20;
		controller.characterController = player.AddComponent<CharacterController>();
		var mouseLook = player.AddComponent<MouseLook>();
		controller.characterCamera = MainCamera(player, 1.5f, 0);
		var rotateNode = Make("RotateNode", player);
		var body = Make("Body", rotateNode);
		controller.rotateNode = rotateNode.transform;
		controller.bodyNode = body.transform;
		controller.leftArm = Make("LeftArm", body).transform;
		controller.rightArm = Make("RightArm", body).transform;
		var tray = Make("Tray", rotateNode, 0, 1, 0.6f);
		controller.holderObject = tray.transform;
		// The detector is a 0.6 trigger box on the tray, the area where dishes count as on the
		// tray.
		controller.objectDetector = Box("Detector", tray, 0, 0, 0, 0.6f, true).AddComponent<ObjectDetector>();
		controller.objectDetector.playerController = controller;
		controller.spawnStackObject = Make("StackSpawn", tray).transform;

		var hud = Make("HUD");
		controller.panicBar = Make("Panic", hud).AddComponent<tk2dUIProgressBar>();
		controller.itemsHeld = Text("ItemsHeld", hud);
		var finish = Make("FinishScreen", hud);
		finish.SetActive(false);
		var scaleUp = finish.AddComponent<HUDScaleUp>();
		scaleUp.fromScale = new Vector3(0.1f, 0.1f, 0.1f);
		scaleUp.toScale = new Vector3(1, 1, 1);
		// Once shown, the finish screen grows from 0.1 to full size over 0.5 s.
		scaleUp.timeToAnimate = 0.5;
		controller.finishScreen = finish;
		controller.finishTitle = Text("Title", finish);
		controller.finishTips = Text("Tips", finish);
		controller.finishItemsDrop = Text("Dropped", finish);
		controller.finishItemsCollected = Text("Collected", finish);
		controller.finishFinalItems = Text("FinalItems", finish);

		var table = Box("Table", null, 0, 1, 5, 2, true).AddComponent<Table>();
		table.playerController = controller;
		table.tipPerTable = 15;
		// The names must match the prefab keys made in Load.
		table.tableItems = new[] { "Plate", "Cup", "Plate" };
		table.holderObject = controller.holderObject;
		table.spawnStackObject = controller.spawnStackObject;
		table.spawnedItems = Text("TableSign", table.gameObject);
		Make("TableIcon", table.gameObject).AddComponent<IconRotator>();

		var spill = Box("Spill", null, 0, 1, 10, 1, true).AddComponent<Hazard>();
		spill.playerController = controller;
		spill.mouseLookAt = mouseLook;
		spill.fallSpeed = 10;
		spill.tapMessage = Text("TapMessage", hud);
		spill.tapMessage.gameObject.SetActive(false);
		Box("Kitchen", null, 0, 1, 15, 1, true).AddComponent<WinTrigger>().playerController = controller;

		controller.musicController = Make("Music").AddComponent<MusicController>();
		// The riffs last 3 and 2 seconds of game time.
		controller.musicController.mainRiffs = new[] { Sound("Riff1", 3), Sound("Riff2", 2) };
		controller.startSounds = new[] { Sound("Hello", 2) };
		controller.gameWinSound = Sound("Win", 2);
		controller.gameWin2Sound = Sound("Cheer", 2);
		controller.gameLoseSound = Sound("Lose", 2);
		controller.gameLose2Sound = Sound("Boo", 2);
		controller.musicLoop = Sound("Loop", 2);
	}
}

// The host's part, which Unity plays in the real game: it builds the game's scenes, runs frames
// and takes the player's typed commands (see README.md). Art, sounds and prefabs are blank.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds every scene from code and turns typed commands into clicks, key presses, waits and
/// trigger or collision messages. Most commands then step the Host a frame, so Start, Update and
/// timers run and any requested scene load takes place.
/// </summary>
public static class Program
{
	/// <summary>
	/// Loads and prints the main menu, then reads commands until input ends, a trimmed line reads
	/// quit, or Host.quit is set. Host.quit is checked before each read, so a command that quits
	/// needs no further line.
	/// </summary>
	static void Main()
	{
		Register();
		Run("load MainMenu");
		Run("show");
		string line;
		while (!Host.quit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
			Run(line);
	}

	/// <summary>The build list, in Unity's order.</summary>
	public static void Register()
	{
		// Clearing first lets each test call Register again without adding duplicates. A scene's
		// place in this list is its build index, from MainMenu at 0 to MainScene at 4. A load by
		// name looks the scene up here, so Register must run before any load.
		Host.Scenes.Clear();
		Host.Scenes.Add(("MainMenu", MainMenuScene));
		Host.Scenes.Add(("InAppPurchase", ShopScene));
		Host.Scenes.Add(("LevelSelect", LevelSelectScene));
		Host.Scenes.Add(("Loading", () => Make("Loading").AddComponent<Loading>()));
		Host.Scenes.Add(("MainScene", GameplayScene));
	}

	/// <summary>
	/// The GameObject constructor adds the object to the Host's list, so it belongs to the scene
	/// being built and is destroyed at the next load unless kept. If it is created with active
	/// false, its scripts wake only when it is shown.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null, bool active = true)
	{
		var g = new GameObject(name);
		g.transform.SetParent(parent?.transform);
		g.SetActive(active);
		return g;
	}

	static Button Btn(string name, GameObject parent, UnityAction onClick)
	{
		var b = Make(name, parent).AddComponent<Button>();
		b.onClick.AddListener(onClick);
		return b;
	}

	static Text Label(string name, GameObject parent) => Make(name, parent).AddComponent<Text>();

	/// <summary>
	/// The button lambdas read menu.SettingsPanel when clicked, so the Settings button can be built
	/// before the panel is assigned below.
	/// </summary>
	static void MainMenuScene()
	{
		var music = Make("MusicManager");
		music.AddComponent<AudioSource>();
		music.AddComponent<MusicManger>().clips = new[] { new AudioClip { name = "ShopMusic" }, new AudioClip { name = "GameMusic" } };
		var menu = Make("MainMenu").AddComponent<MainMenu>();
		menu.Sp = new[] { new Sprite { name = "SoundOff" }, new Sprite { name = "SoundOn" } };
		var main = menu.MainPanel = Make("MainPanel", menu.gameObject);
		Btn("Start", main, () => menu.Play("InAppPurchase"));
		Btn("RateUs", main, menu.RateUrl);
		Btn("MoreGames", main, menu.Moregames);
		Btn("Settings", main, () => { menu.SettingsPanel.SetActive(true); menu.Settings(); });
		var settings = menu.SettingsPanel = Make("SettingsPanel", menu.gameObject);
		menu.VolumeBtn = Btn("VolumeBtn", settings, menu.TriggerAudio);
		menu.VolumeBtn.gameObject.AddComponent<Image>().sprite = menu.Sp[1];
		Btn("Tilt", settings, menu.Tilt);
		Btn("Steer", settings, menu.Steer);
		Btn("Touch", settings, menu.Touch);
		Btn("Close", settings, menu.SettingsWindExit);
		var rate = menu.Rate = Make("Rate", menu.gameObject);
		Btn("RateNow", rate, menu.RateNow);
		Btn("Later", rate, menu.Ratelater);
		var exit = menu.Exit = Make("Exit", menu.gameObject);
		Btn("Yes", exit, menu.Exityes);
		Btn("No", exit, menu.ExitNo);
	}

	/// <summary>
	/// Ten vehicles named 0 to 9 start hidden under Vehicles, and the shop shows one at a time;
	/// ownership is kept in PlayerPrefs under these names. Buy and Play are stored as objects so
	/// they can be shown or hidden.
	/// </summary>
	static void ShopScene()
	{
		var shop = Make("Shop").AddComponent<InApp>();
		var ui = shop.gameObject;
		shop.Parent = Make("Vehicles", ui);
		shop.selectableVehicles = Enumerable.Range(0, 10).Select(i => Make(i.ToString(), shop.Parent, false)).ToArray();
		shop.PSText = Label("Coins", ui);
		shop.priceText = Label("Price", ui);
		Btn("Next", ui, () => shop.Spawn(true));
		Btn("Previous", ui, () => shop.Spawn(false));
		shop.Buybtn = Btn("Buy", ui, shop.BuyItem).gameObject;
		shop.Playbtn = Btn("Play", ui, shop.Play).gameObject;
		Btn("WatchVideo", ui, shop.ifVideoWatched);
		Btn("Restart", ui, shop.RestartScene);
		Btn("Quit", ui, shop.Quit);
		shop.BuyWindow = Make("BuyWindow", ui, false);
		Btn("BuyNow", shop.BuyWindow, shop.BuyNow);
		Btn("BuyLater", shop.BuyWindow, shop.BuyLater);
		shop.NotEnoughCoins = Make("NotEnoughCoins", ui, false);
		Btn("Ok", shop.NotEnoughCoins, shop.BuyLater);
	}

	/// <summary>
	/// Six levels in zigzag, for which the tests expect odd icons under Row1 and even ones under
	/// Row2. The icon prefab is in no scene, so no load destroys it and Find never returns it.
	/// </summary>
	static void LevelSelectScene()
	{
		var levels = Make("LevelManger").AddComponent<LevelManger>();
		levels.TotalLevels = 6;
		levels.zigzag = true;
		levels.parentFirst = Make("Row1").transform;
		levels.parentSecond = Make("Row2").transform;
		levels.IconPrefab = Host.Prefab("LevelIcon");
		Btn("Back", null, () => LevelManger.ins.MainMenu());
		Btn("Reset", null, () => LevelManger.ins.Reset());
	}

	/// <summary>
	/// Each hidden car gets a child named Collider. The enter command finds one by that name, and
	/// Host.Find prefers an active one, which is the shown car's.
	/// </summary>
	static void GameplayScene()
	{
		var vehicles = Make("Vehicles");
		var players = Enumerable.Range(0, 10).Select(i => Make(i.ToString(), vehicles, false)).ToArray();
		foreach (var car in players)
			Make("Collider", car).AddComponent<Collider>();
		var player = Make("Player");
		player.tag = "Player";
		player.AddComponent<Collider>();
		var shooter = player.AddComponent<vShooterManager>();
		var hand = Make("RightHand", player);
		string[] tasks = { "Deliver the pizza to the target.", "Catch the thief.", "Drive to the bonus level." };
		var levels = new GameObject[tasks.Length];
		for (int i = 0; i < tasks.Length; i++)
		{
			levels[i] = Make("Level" + (i + 1), null, false);
			var level = levels[i].AddComponent<Level>();
			level.text = tasks[i];
			level.carPos = Make("CarSpawn", levels[i]).transform;
			// Spawns step 20 units along x: Level1 puts the car at (20, 0, 0) and the player at
			// (20, 0, 4), and Level2 uses x 40. Level roots sit at the origin, so world and local
			// positions agree.
			level.carPos.position = new Vector3(20 * (i + 1), 0, 0);
			level.plyerPos = Make("PlayerSpawn", levels[i]).transform;
			level.plyerPos.position = new Vector3(20 * (i + 1), 0, 4);
			level.Car = vehicles.transform;
			level.plyr = player.transform;
		}
		var manager = Make("LevelManager").AddComponent<LevelManager>();
		manager.levels = levels;
		manager.players = players;
		manager.BikeCam = Make("Camera").AddComponent<RCC_Camera>();
		manager.Map = Make("MiniMap").AddComponent<bl_MiniMap>();
		var pop = Make("Popwindows").AddComponent<Popwindows>();
		pop.InstructionsPanel = Make("Instructions", pop.gameObject, false);
		pop.InstructionsText = Label("InstructionsText", pop.InstructionsPanel);
		var pizza = Make("Pizza");
		pizza.AddComponent<Destroy>().WastedPrefab = Host.Prefab("Wasted");
		pizza.AddComponent<Rigidbody>();
		pizza.AddComponent<Collider>();
		Make("Target").AddComponent<Collider>().transform.position = new Vector3(30, 0, 30);
		Make("Ground").AddComponent<Collider>().transform.position = new Vector3(5, 0, 12);
		Make("Civilian").AddComponent<Civilians>().transform.position = new Vector3(-10, 0, 10);
		var bonus = Make("BonusTrigger").AddComponent<NewLevel>();
		bonus.BounsLevel = Make("BonusLevel", null, false);
		var pistol = Make("GunButton").AddComponent<Pistol>();
		pistol.pistol = Host.Prefab("Gun");
		pistol.parent = hand.transform;
		pistol.shooter = shooter;
		pistol.gameObject.AddComponent<Button>().onClick.AddListener(pistol.Instantiate);
		var thief = Make("Thief");
		var thiefCatch = thief.AddComponent<Catch>();
		thiefCatch.components = new Behaviour[] { thief.AddComponent<Animator>() };
		thiefCatch.rb = thief.AddComponent<Rigidbody>();
		var zone = Make("CatchZone");
		zone.AddComponent<Collider>();
		var trigger = zone.AddComponent<TriggerEvent>();
		trigger.onTrigger.AddListener(() => thiefCatch.enabled = false);
		trigger.wait = 3;
		trigger.WaitEvent.AddListener(() => pop.InstructionsPanel.SetActive(false));
	}

	static GameObject Find(string name) => Host.Find(name) ?? throw new ArgumentException("Nothing is named " + name + ".");

	/// <summary>Carries out one typed command, as described in README.md.</summary>
	public static void Run(string line)
	{
		// Empty entries are dropped, so extra spaces do no harm and a blank line gives null, which
		// does nothing. A missing argument makes a[1] or a[2] throw; that, like anything game code
		// throws during the command, is printed rather than passed on.
		var a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (a.FirstOrDefault())
			{
				case "click":
					// Host.Find returns null for an unknown name, and Object's bool test is false
					// for null and destroyed objects, so a missing, destroyed or hidden button all
					// give the same message.
					var button = Host.Find(a[1])?.GetComponent<Button>();
					if (!button || !button.gameObject.activeInHierarchy)
						throw new ArgumentException("No button " + a[1] + " is on the screen.");
					button.onClick.Invoke();
					Host.Frame();
					break;
				case "key":
					Host.Press(Enum.Parse<KeyCode>(a[1]));
					break;
				case "wait":
					// InvariantCulture keeps the decimal point fixed across locales. Wait steps
					// 1/64 s frames while short of the target, so wait 0.1 runs seven frames
					// (about 0.109 s) and wait 0 runs none.
					Host.Wait(float.Parse(a[1], CultureInfo.InvariantCulture));
					break;
				case "enter":
					Find(a[1]).SendMessage("OnTriggerEnter", Find(a[2]).GetComponent<Collider>());
					Host.Frame();
					break;
				case "hit":
					Find(a[1]).SendMessage("OnCollisionEnter", new Collision { contacts = new[] { new ContactPoint { point = Find(a[2]).transform.position } } });
					Host.Frame();
					break;
				case "load":
					// LoadScene only records the request; the frame that follows destroys the old
					// roots, builds the new scene and starts its scripts.
					SceneManager.LoadScene(a[1]);
					Host.Frame();
					break;
				case "show" when a.Length > 1:
					Show(Find(a[1]));
					break;
				case "show":
					Console.WriteLine("Scene " + SceneManager.GetActiveScene().name);
					foreach (var root in Host.Roots.Where(g => g.activeSelf))
						Tree(root.transform, "  ");
					break;
				case null:
					break;
				default:
					Console.WriteLine("Unknown command: " + line);
					break;
			}
		}
		catch (Exception e)
		{
			Console.WriteLine(e.Message);
		}
	}

	static void Tree(Transform t, string indent)
	{
		var text = t.GetComponent<Text>();
		Console.WriteLine(indent + t.name + (text ? ": " + text.text : ""));
		foreach (Transform child in t)
			if (child.gameObject.activeSelf)
				Tree(child, indent + "  ");
	}

	static void Show(GameObject g)
	{
		Console.WriteLine(g.name + (g.activeInHierarchy ? "" : " (hidden)") + " at " + g.transform.position + ", rotation " + g.transform.rotation);
		foreach (var c in g.GetComponents<Component>())
		{
			Console.WriteLine("  " + c.GetType().Name);
			foreach (var m in c.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance))
			{
				var type = (m as FieldInfo)?.FieldType ?? (m as PropertyInfo)?.PropertyType;
				// Members declared on Component, UnityEngine.Object or System.Object are skipped,
				// so name, gameObject and transform are not repeated for each component, while
				// Behaviour's enabled still shows. For a Transform this leaves localPosition,
				// localScale, rotation, parent and position; localEulerAngles is skipped because
				// it has no getter.
				if (type != null && !(m is PropertyInfo { CanRead: false }) && !m.DeclaringType.IsAssignableFrom(typeof(Component)) && (type.IsValueType || type == typeof(string) || type.IsArray || typeof(UnityEngine.Object).IsAssignableFrom(type)))
					Console.WriteLine("    " + m.Name + " = " + Plain(m is FieldInfo f ? f.GetValue(c) : ((PropertyInfo)m).GetValue(c)));
			}
		}
	}

	/// <summary>
	/// Unity objects are matched first, so a destroyed one, though not a null reference, prints
	/// none just as null does. Arrays print only their length.
	/// </summary>
	static string Plain(object value) => value switch
	{
		UnityEngine.Object o => o ? o.name : "none",
		Array array => array.Length + " items",
		null => "none",
		_ => value.ToString()
	};
}

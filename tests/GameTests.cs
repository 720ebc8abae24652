/*
 * Drives the example's scenes through Program.Run and checks the results in the scene tree,
 * PlayerPrefs, the save file and the printed output. Each test starts from Host.Reset, a fresh
 * build list and captured console output. It also gets an empty temporary folder set as
 * XDG_DATA_HOME, from which .NET on Linux derives persistentDataPath, so prefs and saves start
 * empty. Parallel runs are off because Host, Time, PlayerPrefs, the console and the scripts'
 * static instances are shared by all tests. Dispose deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test drives the example's scenes with the example's commands, from a clean state.
public class GameTests : IDisposable
{
	readonly StringWriter output = new StringWriter();
	readonly string folder = Directory.CreateTempSubdirectory().FullName;

	public GameTests()
	{
		// Reset comes first so that objects kept across loads by a previous test are gone before
		// this test loads anything.
		Host.Reset();
		// PlayerPrefs reloads whenever the data path changes, so the previous test's prefs are not
		// carried over.
		Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
		Program.Register();
		Console.SetOut(output);
	}

	public void Dispose() => Directory.Delete(folder, true);

	/// <summary>
	/// Run prints errors instead of throwing, so a failing command shows up only through the
	/// asserts that follow.
	/// </summary>
	static void Do(params string[] commands) => Array.ForEach(commands, Program.Run);
	static GameObject Get(string name) => Host.Find(name);
	static T Get<T>(string name) => Host.Find(name).GetComponent<T>();
	static bool Shown(string name) => Get(name).activeInHierarchy;
	static string Scene => SceneManager.GetActiveScene().name;
	/// <summary>
	/// Lists direct children in order, hidden ones included, since a Transform enumerates all of
	/// its children.
	/// </summary>
	static string Children(string name) => string.Join(" ", Get(name).transform.Cast<Transform>().Select(t => t.name));
	static string SaveFile => Path.Combine(Application.persistentDataPath, "LevelData.dat");

	[Fact]
	public void LoadingOpensMainSceneAfterOneSecond()
	{
		// Counting the load's own frame, game time is 59/64 s (about 0.92) after wait 0.9 and
		// 66/64 s (about 1.03) after wait 0.1, so the switch must fall between the two.
		Do("load Loading", "wait 0.9");
		Assert.Equal("Loading", Scene);
		Do("wait 0.1");
		Assert.Equal("MainScene", Scene);
	}

	[Fact]
	public void MainMenuWindows()
	{
		Do("load MainMenu", "key Escape");
		Assert.True(Shown("Rate"));
		Do("click Later");
		Assert.True(Shown("Exit") && !Shown("Rate"));
		Do("click No");
		Assert.True(Shown("MainPanel") && !Shown("Exit"));
		Do("key Escape", "click RateNow");
		Assert.Contains("Opening https://play.google.com/store/apps/details?id=com.example.game", output.ToString());
		Assert.False(Shown("Rate"));
		Do("click Settings");
		Assert.True(Shown("SettingsPanel"));
		Do("click Close");
		Assert.False(Shown("SettingsPanel"));
		// Yes ends in Application.Quit, which here only sets Host.quit.
		Do("key Escape", "click Later", "click Yes");
		Assert.True(Host.quit);
	}

	[Fact]
	public void StartShowsAnAdAndOpensTheShop()
	{
		Do("load MainMenu", "click Start");
		// No ad is shown; the line ConsoliAds prints is what shows that one was asked for.
		Assert.Contains("Ad 0 was asked for", output.ToString());
		Assert.Equal("InAppPurchase", Scene);
	}

	[Fact]
	public void VolumeButtonMutesAndUnmutes()
	{
		Do("load MainMenu", "click Settings", "click VolumeBtn");
		Assert.Equal((0f, "SoundOff"), (AudioListener.volume, Get<Image>("VolumeBtn").sprite.name));
		Do("click VolumeBtn");
		Assert.Equal((1f, "SoundOn"), (AudioListener.volume, Get<Image>("VolumeBtn").sprite.name));
	}

	[Fact]
	public void SteeringChoices()
	{
		// Host.Reset does not restore RCC_Settings.Instance, so each step checks both flags
		// instead of relying on a starting value.
		var rcc = RCC_Settings.Instance;
		Do("load MainMenu", "click Settings", "click Tilt");
		Assert.Equal((true, false), (rcc.useAccelerometerForSteering, rcc.useSteeringWheelForSteering));
		Do("click Steer");
		Assert.Equal((false, true), (rcc.useAccelerometerForSteering, rcc.useSteeringWheelForSteering));
		Do("click Touch");
		Assert.Equal((false, false), (rcc.useAccelerometerForSteering, rcc.useSteeringWheelForSteering));
	}

	// The car on show, its price label, and whether Play (not Buy) is offered.
	static (string, string, bool) Car() => (Get("Vehicles").transform.Cast<Transform>().Single(t => t.gameObject.activeSelf).name, Get<Text>("Price").text, Shown("Play") && !Shown("Buy"));

	[Fact]
	public void ShopBrowsingWraps()
	{
		Do("load InAppPurchase");
		Assert.Equal(("1", "0", true), Car());
		Do("click Next");
		Assert.Equal(("2", "4500", false), Car());
		Do("click Previous", "click Previous");
		Assert.Equal(("0", "11000", false), Car());
		// Previous from car 0 wraps to 9, and Next from 9 wraps back to 0.
		Do("click Previous");
		Assert.Equal(("9", "40000", false), Car());
		Do("click Next");
		Assert.Equal("0", Car().Item1);
	}

	[Fact]
	public void BuyingACar()
	{
		Do("load InAppPurchase", "click Next", "click Next", "click Next", "click Buy");
		Assert.True(Shown("NotEnoughCoins"));
		// The 400 left matches three 500-coin rewards, as VideoRewardAddsToSavedCoins shows, less
		// the 1100 that car 4's label shows afterwards.
		Do("click Ok", "click WatchVideo", "click WatchVideo", "click WatchVideo", "click Restart", "click Next", "click Next", "click Next", "click Buy");
		Assert.True(Shown("BuyWindow"));
		Do("click BuyNow");
		Assert.Equal((400, 1, "400"), (PlayerPrefs.GetInt("PlayerScore"), PlayerPrefs.GetInt("4"), Get<Text>("Coins").text));
		Assert.Equal(("4", "1100", true), Car());
		// After Restart, car 4 still offers Play, so ownership is read back from the PlayerPrefs
		// key 4.
		Do("click Restart", "click Next", "click Next", "click Next");
		Assert.Equal(("4", "1100", true), Car());
	}

	[Fact]
	public void OwnershipGoesByVehicleName()
	{
		// The keys are vehicle object names, set before the shop loads so that it reads them.
		PlayerPrefs.SetInt("0", 1);
		PlayerPrefs.SetInt("9", 1);
		Do("load InAppPurchase", "click Previous");
		Assert.Equal(("0", "11000", true), Car());
		Do("click Previous");
		Assert.Equal(("9", "40000", true), Car());
		Do("click Previous");
		Assert.Equal(("8", "38000", false), Car());
	}

	[Fact]
	public void VideoRewardAddsToSavedCoins()
	{
		PlayerPrefs.SetInt("PlayerScore", 1200);
		Do("load InAppPurchase", "click WatchVideo");
		Assert.Equal((1700, "1700"), (PlayerPrefs.GetInt("PlayerScore"), Get<Text>("Coins").text));
	}

	[Fact]
	public void ShopPlaySavesTheCarAndOpensLevelSelect()
	{
		Do("load InAppPurchase", "click Play");
		Assert.Equal((1, "LevelSelect"), (PlayerPrefs.GetInt("SelectedCar"), Scene));
	}

	[Fact]
	public void LevelIconsAndBack()
	{
		Do("load LevelSelect");
		// With zigzag, levels alternate between rows: odd numbers go in Row1 and even numbers in
		// Row2.
		Assert.Equal(("1 3 5", "2 4 6"), (Children("Row1"), Children("Row2")));
		Do("click Back");
		Assert.Equal("MainMenu", Scene);

		// Built inactive so that every field is set before SetActive(true) wakes the script. With
		// icons set and no second row given, all three icons are expected under Icons in order.
		var g = new GameObject("IconLevels");
		g.SetActive(false);
		var levels = g.AddComponent<LevelManger>();
		levels.TotalLevels = 3;
		levels.icons = true;
		levels.parentFirst = new GameObject("Icons").transform;
		levels.IconPrefab = Host.Prefab("Icon");
		g.SetActive(true);
		Assert.Equal("1 2 3", Children("Icons"));
	}

	/// <summary>
	/// Has LevelData's fields but writes a different type name into the serialized file.
	/// </summary>
	[Serializable]
	class Forged : LevelData { }

	[Fact]
	public void ProgressIsSavedAndReadBack()
	{
		Do("load LevelSelect");
		var first = LevelManger.ins;
		Assert.True(File.Exists(SaveFile));
		Assert.Equal(new[] { true, false, false, false, false, false }, first.Levels);
		Assert.Equal(new int[6], first.Stars);
		first.Levels[2] = true;
		first.Stars[0] = 3;
		first.Save();
		// Host.Reset destroys the kept LevelManger, so the next load makes a new one that must
		// read its state from the file.
		Host.Reset();
		Do("load LevelSelect");
		Assert.Equal((true, 3, 3), (LevelManger.ins.Levels[2], LevelManger.ins.Stars[0], LevelManger.ins.currentLevel));

		// A save of another type is refused, so the next launch starts afresh.
		var forged = new Forged();
		forged.setLevels(new[] { true, true, true, true, true, true });
		forged.setStars(new int[6]);
		using (var file = File.Create(SaveFile))
			new BinaryFormatter().Serialize(file, forged);
		Host.Reset();
		Do("load LevelSelect");
		Assert.Equal(1, LevelManger.ins.currentLevel);
	}

	[Fact]
	public void CompletingLevels()
	{
		Do("load LevelSelect");
		var levels = LevelManger.ins;
		// Levels and Stars are indexed from 0 while levels are numbered from 1, so finishing level
		// 1 with 2 stars sets Stars[0] and unlocks Levels[1].
		levels.Completed(2);
		Host.Frame();
		Assert.Equal((true, 2), (levels.Levels[1], levels.Stars[0]));
		// The kept instance goes on to the next level.
		levels.Completed(1);
		Host.Frame();
		Assert.Equal((true, 1, 3), (levels.Levels[2], levels.Stars[1], levels.currentLevel));
		Host.Reset();
		Do("load LevelSelect");
		Assert.Equal((true, 2, 3), (LevelManger.ins.Levels[1], LevelManger.ins.Stars[0], LevelManger.ins.currentLevel));

		PlayerPrefs.SetInt("Complete", 3);
		LevelManger.ins.LevelCompleted(1);
		Assert.Equal((true, 1, 4), (LevelManger.ins.Levels[3], LevelManger.ins.Stars[2], LevelManger.ins.currentLevel));

		// On level 6, the last of six, Completed writes no save, so the deleted file stays absent.
		File.Delete(SaveFile);
		LevelManger.ins.currentLevel = 6;
		LevelManger.ins.Completed(3);
		Assert.False(File.Exists(SaveFile));
	}

	[Fact]
	public void ResetGoesBackToTheFirstLevel()
	{
		Do("load LevelSelect");
		var levels = LevelManger.ins;
		levels.Completed(3);
		Do("click Reset");
		Assert.Equal(new[] { true, false, false, false, false, false }, levels.Levels);
		Assert.Equal(new int[6], levels.Stars);
		Assert.Equal(1, levels.currentLevel);
		Host.Reset();
		Do("load LevelSelect");
		Assert.Equal(new[] { true, false, false, false, false, false }, LevelManger.ins.Levels);
		Assert.False(LevelManger.ins.IsGameStartedFirstTime);
	}

	[Fact]
	public void GameplayStartsTheSavedLevelWithTheSavedCar()
	{
		PlayerPrefs.SetInt("CurrentLevel", 2);
		PlayerPrefs.SetInt("SelectedCar", 3);
		// MainMenu is loaded first because only that scene builds the MusicManager, which lives on
		// into MainScene.
		Do("load MainMenu", "load MainScene");
		Assert.True(Shown("Level2") && !Shown("Level1") && !Shown("Level3"));
		var car = Get("3");
		Assert.True(car.activeInHierarchy);
		Assert.Same(car, Get<RCC_Camera>("Camera").playerCar);
		Assert.Same(car, Get<bl_MiniMap>("MiniMap").m_Target);
		LevelManager.ins.DisablePlayer(false);
		Assert.False(car.activeSelf);
		var music = Get<AudioSource>("MusicManager");
		Assert.Equal((true, "GameMusic"), (music.isPlaying, music.clip.name));
		// Host.Find prefers active objects, so CarSpawn here is Level2's, at (40, 0, 0), and
		// PlayerSpawn is Level2's as well.
		Assert.Equal(Get("CarSpawn").transform.position, car.transform.position);
		Assert.Equal(Get("PlayerSpawn").transform.position, Get("Player").transform.position);
		Assert.Equal("Catch the thief.", Get<Text>("InstructionsText").text);
		Assert.True(Shown("Instructions"));
		// wait 3 runs 192 frames of 1/64 s.
		Do("wait 3");
		Assert.False(Shown("Instructions"));
	}

	[Fact]
	public void SingletonsKeepTheirFirstInstance()
	{
		Do("load LevelSelect");
		var levels = LevelManger.ins;
		Do("load MainScene", "load LevelSelect");
		Assert.Same(levels, LevelManger.ins);
		Assert.Single(Host.Roots, g => g.name == "LevelManger");
		Assert.Equal("1 3 5", Children("Row1"));

		Do("load MainScene");
		var manager = LevelManager.ins;
		// The copy, named LevelManager(Clone), runs Awake as it is made and Start in the frame
		// after.
		UnityEngine.Object.Instantiate(Get("LevelManager"));
		Host.Frame();
		Assert.Same(manager, LevelManager.ins);
		Assert.Single(Host.Roots, g => g.name.StartsWith("LevelManager"));
		Get("Level3").SetActive(true);
		Assert.Equal(Get("Level1").transform.Cast<Transform>().First().position, Get("Vehicles").transform.position);
	}

	[Fact]
	public void MusicManagerStaysUnique()
	{
		Do("load MainMenu");
		var first = MusicManger.ins;
		Do("load InAppPurchase", "load MainMenu");
		Assert.Same(first, MusicManger.ins);
		Assert.Single(Host.Roots, g => g.name == "MusicManager");
	}

	[Fact]
	public void PizzaDelivery()
	{
		// The hit places the contact at Ground's position, (5, 0, 12), which is where the Wasted
		// copy is expected.
		Do("load MainScene", "enter Pizza Target");
		var pizza = Get<Destroy>("Pizza");
		Assert.True(pizza.isPizzaDeliverd);
		Do("hit Pizza Ground");
		Assert.False(pizza.isPizzaDeliverd);
		Assert.Equal(Get("Ground").transform.position, Get("Wasted(Clone)").transform.position);
		Do("wait 5");
		Assert.False(pizza.gameObject.activeSelf);
	}

	[Fact]
	public void CatchingTheThief()
	{
		Do("load MainScene");
		var animator = Get<Animator>("Thief");
		var body = Get<Rigidbody>("Thief");
		Do("enter CatchZone Pizza");
		Assert.Equal((false, true, ""), (animator.enabled, body.isKinematic, animator.trigger));
		Do("enter CatchZone Player");
		Assert.Equal((true, false, "Catch"), (animator.enabled, body.isKinematic, animator.trigger));
	}

	[Fact]
	public void CivilianFacesThePlayer()
	{
		Do("load MainScene");
		var civilian = Get("Civilian").transform;
		var to = Get("Player").transform.position - civilian.position;
		var facing = civilian.rotation * Vector3.forward;
		// The dot product of the civilian's forward axis with the unit vector toward the player is
		// 1 to three decimals only when the civilian faces the player.
		Assert.Equal(1, (facing.x * to.x + facing.y * to.y + facing.z * to.z) / MathF.Sqrt(to.x * to.x + to.y * to.y + to.z * to.z), 3);
	}

	[Fact]
	public void BonusLevelOpensForTheCarsCollider()
	{
		Do("load MainScene", "enter BonusTrigger Player");
		Assert.False(Shown("BonusLevel"));
		// Collider resolves to the shown car's child, since Host.Find prefers active objects.
		Do("enter BonusTrigger Collider");
		Assert.True(Shown("BonusLevel") && !Shown("BonusTrigger"));
	}

	[Fact]
	public void PistolIsTakenAndPutAway()
	{
		Do("load MainScene", "click GunButton");
		var gun = Get("Gun(Clone)");
		Assert.Same(Get("RightHand").transform, gun.transform.parent);
		Assert.Same(gun, Get<vShooterManager>("Player").rightWeapon);
		Do("click GunButton");
		// Object's bool test is false once the object is destroyed, which happens at the end of
		// the click's frame.
		Assert.False(gun);
	}

	[Fact]
	public void TriggerEventsRunOnceWhenDue()
	{
		var g = new GameObject("Events");
		// Kept inactive while the listeners and wait are set, so the OnEnable that SetActive(true)
		// triggers sees them.
		g.SetActive(false);
		var events = g.AddComponent<TriggerEvent>();
		string log = "";
		events.onEnable.AddListener(() => log += "enable ");
		events.onStart.AddListener(() => log += "start ");
		events.WaitEvent.AddListener(() => log += "wait ");
		events.onDisable.AddListener(() => log += "disable ");
		events.wait = 2;
		g.SetActive(true);
		Host.Frame();
		Assert.Equal("enable start ", log);
		// wait 2 runs 128 frames; the wait listener fires within them, before SetActive(false)
		// brings the disable listener.
		Do("wait 2");
		g.SetActive(false);
		Assert.Equal("enable start wait disable ", log);
	}
}

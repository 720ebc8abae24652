/*
 * Keeps one manager alive across scene loads, builds the level-select buttons from a prefab, and
 * holds player progress: unlocked levels, stars per level and a high score. Awake first keeps or
 * discards this instance, then builds the buttons, then calls InitializVariables. That method
 * loads LevelData.dat from persistentDataPath with BinaryFormatter, or seeds defaults on a first
 * run and writes them back. The completion methods unlock the next level, record stars, save and
 * reload the active scene.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelManger : MonoBehaviour {

	/// <summary>
	/// Set by the first manager to wake; later copies destroy their own object.
	/// </summary>
	public static LevelManger ins;
	/// <summary>
	/// Snapshot read from or written to disk; null until a Load succeeds or the first-run setup
	/// builds one.
	/// </summary>
	LevelData data;
	public int TotalLevels;

	/// <summary>
	/// Stars earned per level, indexed by level number minus one.
	/// </summary>
	[HideInInspector]
	public int[] Stars;

	[HideInInspector]
	public int highScore;

	/// <summary>
	/// Unlock flag per level; index i stands for level i+1, and the seeding code always opens index
	/// 0.
	/// </summary>
	[HideInInspector]
	public bool[] Levels;

	[HideInInspector]
	public bool IsGameStartedFirstTime;

	/// <summary>
	/// One-based number of the highest unlocked level, e.g. Levels {true,true,false} gives 2.
	/// </summary>
	[HideInInspector]
	public int currentLevel;

	[HideInInspector]
	public int currentHighScore;

	private int _levelComplete;

	public Transform parentFirst;
	public Transform parentSecond;
	public GameObject IconPrefab;

	#region zigzag
	public bool zigzag;
	#endregion

	#region icons
	public bool icons;
	public Sprite[] icon;

	#endregion

	/// <summary>
	/// Lets only LevelData be deserialized; any other type name throws, Load swallows the
	/// exception, and data keeps its old value.
	/// </summary>
	class LevelDataBinder : SerializationBinder {
		public override System.Type BindToType (string assemblyName, string typeName)
		{
			if (typeName == typeof(LevelData).FullName)
				return typeof(LevelData);
			throw new SerializationException ("Unexpected type in save data: " + typeName);
		}
	}

	/// <summary>
	/// Buttons are built before progress loads; if both flags are set, both layouts are created.
	/// </summary>
	void Awake () {

		MakeSingleton ();
		if (zigzag) {
			InitializeLevel ();
		}
		if (icons) {
			InitializeIcon ();
		}
			InitializVariables ();
		
			
	}

	void MakeSingleton ()
	{
		if (ins != null) {
			Destroy (gameObject);
		} else {
			ins = this;
			DontDestroyOnLoad (gameObject);
		}
	}

	void Start ()
	{
	
		
	}

	#region zigzag
	/// <summary>
	/// Odd levels go under parentFirst and even ones under parentSecond, so levels 1,3,5 share a
	/// row and 2,4 share the other; each button is named by its level number.
	/// </summary>
	public void InitializeLevel ()
	{
	
		
		#region zigzag
		for (int i = 1; i <= TotalLevels; i++) {
			

			if (i % 2 == 0) {
				GameObject newObject = Instantiate (IconPrefab);
				newObject.transform.SetParent (parentSecond);
				newObject.transform.localScale = new Vector3 (1, 1, 1);
				newObject.name = "" + i;
			
			} else {
				GameObject newObject = Instantiate (IconPrefab);
				newObject.transform.SetParent (parentFirst);
				newObject.transform.localScale = new Vector3 (1, 1, 1);
				newObject.name = "" + i;
			
			}
		}
		#endregion
	}

	#endregion

	#region ICONS
	public void InitializeIcon ()
	{
		for (int i = 1; i <= TotalLevels; i++) {
			GameObject newObject = Instantiate (IconPrefab);
			newObject.transform.SetParent (parentFirst);
			newObject.transform.localScale = new Vector3 (1, 1, 1);
			newObject.name = "" + i;
		}
	}

	#endregion

	/// <summary>
	/// A missing or unreadable save counts as a first run.
	/// </summary>
	public void InitializVariables ()
	{
		Load ();
		if (data != null) {
			IsGameStartedFirstTime = data.getIsGameStartedFirstTime (); 
		} else
			IsGameStartedFirstTime = true; 
		if (IsGameStartedFirstTime) {
			
			Stars = new int[TotalLevels];
			for (int i = 1; i < Levels.Length; i++) {
				Stars [i] = 0;
			}
			highScore = 0;
			// Cleared before saving so the next start reads the stored progress instead of
			// reseeding.
			IsGameStartedFirstTime = false;
			Levels = new bool[TotalLevels];
			Levels [0] = true;
			
			for (int i = 1; i < Levels.Length; i++) {
				Levels [i] = false;
			}


			data = new LevelData ();
			data.setStars (Stars);
			data.setHighScore (highScore);
			data.setLevels (Levels);
			data.setIsGameStartedFirstTime (IsGameStartedFirstTime);
			Save ();
			Load ();

		} else {

			Stars = data.getStars ();
			highScore = data.getHighScore ();
			Levels = data.getLevels ();
			IsGameStartedFirstTime = data.getIsGameStartedFirstTime (); 
		}
		// The last true flag wins, so currentLevel ends as that index plus one.
		for (int i = 0; i < Levels.Length; i++) {
			if (Levels [i]) {

				currentLevel = i;
				currentLevel++;
			}

		}

		


	}

	/// <summary>
	/// Copies the live fields into data before writing; with data null the file is still created
	/// but left empty, and any exception is ignored.
	/// </summary>
	public void Save ()
	{
		FileStream file = null;
		try {
			BinaryFormatter bf = new BinaryFormatter ();
			file = File.Create (Application.persistentDataPath + "/LevelData.dat");
			if (data != null) {
				data.setStars (Stars);
				data.setHighScore (highScore);
				data.setLevels (Levels);
				data.setIsGameStartedFirstTime (IsGameStartedFirstTime);
				bf.Serialize (file, data);
			}
		} catch (System.Exception e) {
			
		} finally {
			if (file != null)
				file.Close ();
		}
	}

	public void Load ()
	{

		
		FileStream file = null;
		try {

			BinaryFormatter bf = new BinaryFormatter ();
			bf.Binder = new LevelDataBinder ();
			file = File.Open (Application.persistentDataPath + "/LevelData.dat", FileMode.Open);


			data = (LevelData)bf.Deserialize (file);

			

		} catch (System.Exception e) {
	
		} finally {
			if (file != null)
				file.Close ();
		}


	}

	public void MainMenu ()
	{
		Application.LoadLevel ("MainMenu");
		

	}


	/// <summary>
	/// Stores IsGameStartedFirstTime as true, so the next InitializVariables reseeds again.
	/// </summary>
	public void Reset ()
	{
		

		Stars = new int[TotalLevels];
		for (int i = 0; i < TotalLevels; i++) {
			Stars [i] = 0;
		}
		highScore = 0;
		IsGameStartedFirstTime = true;
		Levels = new bool[TotalLevels];
		Levels [0] = true;
		for (int i = 1; i < Levels.Length; i++) {
			Levels [i] = false;
		}

		data = new LevelData ();
		data.setStars (Stars);
		data.setHighScore (highScore);
		data.setLevels (Levels);
		data.setIsGameStartedFirstTime (IsGameStartedFirstTime);
		for (int i = 0; i < Levels.Length; i++) {
			if (Levels [i]) {

				currentLevel = i;
				currentLevel++;

			}

		}

		Save ();
		#region BUILD_ANDROID
		SceneManager.LoadScene (SceneManager.GetActiveScene().name);
		#endregion

	}

	/// <summary>
	/// Takes the completed level from the PlayerPrefs key "Complete". For level 3 it sets
	/// Levels[3], which opens level 4, writes Stars[2], and raises currentLevel to at least 4.
	/// </summary>
	public void LevelCompleted (int star)
	{

		if (currentLevel < TotalLevels) {


			int level = PlayerPrefs.GetInt ("Complete");

			Levels [level] = true;
			currentLevel = Mathf.Max (currentLevel, level + 1);

			Stars [level - 1] = star;
			Save ();



			#region BUILD_ANDROID
			SceneManager.LoadScene (SceneManager.GetActiveScene().name);
			#endregion


		} else
			SceneManager.LoadScene (SceneManager.GetActiveScene().name);
		
	}

	/// <summary>
	/// Advances from currentLevel itself: with currentLevel 2, Levels[2] opens level 3, Stars[1]
	/// gets the stars, and currentLevel becomes 3.
	/// </summary>
	public void Completed (int star)
	{
		if (currentLevel < TotalLevels) {

			print (currentLevel);
			Levels [currentLevel] = true;
			Stars [currentLevel - 1] = star;
			currentLevel++;
			Save ();


		}

		#region BUILD_ANDROID
		SceneManager.LoadScene (SceneManager.GetActiveScene().name);
		#endregion
	}

}

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class MainMenu : MonoBehaviour {


	public GameObject MainPanel, SettingsPanel, Rate, Exit;
	public Button VolumeBtn;
	public Sprite[] Sp;
	private RCC_Settings RCCSettingsInstance;


	
	private RCC_Settings RCCSettings
	{
		get
		{
			if(RCCSettingsInstance == null)
			{
				RCCSettingsInstance = RCC_Settings.Instance;
			}

			return RCCSettingsInstance;
		}
	}
	
	void Awake(){

		SettingsPanel.SetActive (false);
		Exit.SetActive (false);
		Rate.SetActive (false);
		Rate.SetActive (false);
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		Time.timeScale = 1;

	}
	
	void Start () {

	}

	public void Purchasedclose()
	{
	}


	
	void Update () {
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			ExitWindow();
		}
	}

	
		public void Play(string _name){

		ConsoliAds.Instance.ShowInterstitial(0);
		SceneManager.LoadScene (_name);

	}

	public void RateUrl(){

#if UNITY_EDITOR_WIN
				Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.game");
#endif

#if UNITY_ANDROID
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
#endif
	}



	public void Settings()
	{
		Exit.SetActive (false);
		Rate.SetActive (false);
	}
	public void Moregames(){

#if UNITY_EDITOR_WIN
		Application.OpenURL ("https://play.google.com/store/apps/dev?id=0000000000000000000");
#endif

#if UNITY_ANDROID
		Application.OpenURL("https://play.google.com/store/apps/dev?id=0000000000000000000");
#endif

	}




	
	public void ExitWindow()
	{
		Exit.SetActive (false);
		Rate.SetActive (true);
		SettingsPanel.SetActive (false);
	}
	public void Exityes()
	{
		Application.Quit();
	}
	public void ExitNo() {
		MainPanel.SetActive (true);
		Exit.SetActive (false);
	}
	public void RateNow()
	{
#if UNITY_EDITOR_WIN
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.game");
#endif

#if UNITY_ANDROID
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
#endif

		MainPanel.SetActive (true);
		Rate.SetActive (false);
		Exit.SetActive (false);
		
	}
	public void Ratelater() {

		Rate.SetActive (false);
		Exit.SetActive (true);
	}
	public void SettingsWindExit()
	{
		SettingsPanel.SetActive (false);
	}
	
	// AUdio change btween mute & un mute.
	public void TriggerAudio(){
		if(AudioListener.volume > 0)
		 {
			  AudioListener.volume = 0;
			  VolumeBtn.GetComponent < Image > ().sprite = Sp[0];
		 }
		else{
			 AudioListener.volume = 1;
			 VolumeBtn.GetComponent < Image > ().sprite = Sp[1];
			 }
	}
	
	public void Tilt() {
		RCCSettings.useAccelerometerForSteering = true;
		RCCSettings.useSteeringWheelForSteering = false;
	}

	public void Steer() {
		RCCSettings.useAccelerometerForSteering = false;
		RCCSettings.useSteeringWheelForSteering = true;
	}

	public void Touch() {
		RCCSettings.useAccelerometerForSteering = false;
		RCCSettings.useSteeringWheelForSteering = false;
	}
}

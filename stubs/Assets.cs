// Stand-ins for the store assets that the scripts use and that can't be had here: the car
// physics kit's settings and camera, the minimap, the shooter template and the ad service.
// Each only keeps what it is given, so that the game's scripts run.
using System;
using UnityEngine;

public class RCC_Settings
{
	public static RCC_Settings Instance { get; } = new RCC_Settings();
	public bool useAccelerometerForSteering;
	public bool useSteeringWheelForSteering;
}

public class RCC_Camera : MonoBehaviour
{
	public GameObject playerCar;
	public void SetPlayerCar(GameObject player) => playerCar = player;
}

public class bl_MiniMap : MonoBehaviour
{
	public GameObject m_Target;
}

public class vShooterManager : MonoBehaviour
{
	public GameObject rightWeapon;
	public void SetRightWeapon(GameObject weapon) => rightWeapon = weapon;
}

// Ad service stand-in: shows no ad.
public class ConsoliAds
{
	public static ConsoliAds Instance { get; } = new ConsoliAds();
	public void ShowInterstitial(int sceneIndex) => Console.WriteLine("Ad " + sceneIndex + " was asked for (no ad is shown).");
}

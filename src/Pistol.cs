/*
 * Toggles a pistol: each Instantiate call spawns the prefab under parent and gives it to the
 * shooter as right-hand weapon, or destroys it.
 */
using UnityEngine;

public class Pistol : MonoBehaviour {

	public GameObject pistol;
	GameObject Gun;
	public Transform parent;
	public vShooterManager shooter;
	/// <summary>
	/// Static, so every Pistol shares one toggle.
	/// </summary>
	static bool on =false;

	void Start () {
		// A new scene has no gun yet.
		on = false;
	}
	
	public void Instantiate()
	{
		if (!on) {

			Gun = Instantiate (pistol);
			Gun.transform.SetParent (parent);
			Gun.transform.localPosition = Vector3.zero;
			Gun.transform.localEulerAngles = Vector3.zero;


			shooter.SetRightWeapon (Gun);
			on = true;
		} else {
			Destroy (Gun);
			on = false;
		}
	}
	 
}

/*
 * Raises inspector-assigned UnityEvents on enable, start, disable, and when a collider tagged
 * "Player" enters this trigger, and fires WaitEvent a set delay after each enable.
 */
using UnityEngine;
using UnityEngine.Events;

public class TriggerEvent : MonoBehaviour
{
	public UnityEvent onEnable;
	public UnityEvent onDisable;
	public UnityEvent onTrigger;
	public UnityEvent WaitEvent;
	public UnityEvent onStart;
	/// <summary>
	/// Delay in seconds between enabling and WaitEvent firing.
	/// </summary>
	public float wait;

	void OnEnable()
	{
		if (onEnable != null)
			onEnable.Invoke ();
		if (WaitEvent != null)
			Invoke ("waitFor", wait);
	}

	void Start()
	{
		if (onStart != null)
			onStart.Invoke();
	}

	void OnDisable()
	{
		if (onDisable != null)
			onDisable.Invoke ();
	}

	void OnTriggerEnter(Collider col)
	{
		if ((col.gameObject.tag == "Player") && (onTrigger != null)) {
			onTrigger.Invoke ();
		}
	}
	void waitFor()
	{
		WaitEvent.Invoke ();
	}
}

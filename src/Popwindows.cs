/*
 * Shows the instructions panel with the given text; the static field holds the most recently
 * awakened instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class Popwindows : MonoBehaviour
{
	public static Popwindows instance;
	public GameObject InstructionsPanel;
	public Text InstructionsText;

	void Awake()
	{
		instance = this;
	}

	public void DisplayInstructions(string text)
	{
		InstructionsText.text = text;
		InstructionsPanel.SetActive(true);
	}
}

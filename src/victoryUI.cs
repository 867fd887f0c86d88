using UnityEngine;

public class victoryUI : MonoBehaviour
{
	public GameObject victoryPanel;

	/// <summary>
	/// Runs when the landed fish hangs on the victory rope: the tutorial is over and the victory
	/// panel scales in.
	/// </summary>
	public void runSequence()
	{
		PlayerPrefs.SetInt ("tutorialDone", 1);
		iTween.ScaleTo (victoryPanel, Vector3.one, 0.5f);
	}
}

using UnityEngine;

/// <summary>
/// Hides the listed objects while something is inside the trigger, restoring only those that were
/// active on entry.
/// </summary>
public class DisableInZone : MonoBehaviour {

	public GameObject[] gameObjects;

	private bool[] wasActive;
	private int inside;

	// Use this for initialization
	void Start () {
		wasActive = new bool[gameObjects.Length];
	}

	void OnTriggerEnter(Collider _collider)
	{
		// Only the first to enter records and hides; the last to leave restores.
		if (inside++ > 0) return;
		for (int i = 0; i < gameObjects.Length; ++i)
		{
			// Recorded before hiding so that exit does not turn on objects that started inactive.
			wasActive[i] = gameObjects[i].activeSelf;

			gameObjects[i].SetActive(false);
		} 
	}

	void OnTriggerExit(Collider _collider)
	{
		if (--inside > 0) return;
		for (int i = 0; i < gameObjects.Length; ++i) {
			if (wasActive[i])
				gameObjects[i].SetActive(true);
		}
	}
}

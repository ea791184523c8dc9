/*
 * Hides every listed object at start, then shows them all when a collider tagged Player enters
 * this trigger and hides them again when such a collider leaves.
 */
using UnityEngine;

public class TriggerArea : MonoBehaviour {

	public GameObject[] objectToShow;

	// Use this for initialization
	void Start () {
		for (int i = 0; i < objectToShow.Length; i++)
		{
			objectToShow[i].SetActive(false);
		}
	}

	void OnTriggerEnter(Collider target)
	{
		if (target.tag == "Player")
		{
			for (int i = 0; i < objectToShow.Length; i++)
			{
				objectToShow[i].SetActive(true);
			}
		}
	}


	void OnTriggerExit(Collider target) {

		if (target.tag == "Player")
		{
			for (int i = 0; i < objectToShow.Length; i++)
			{
				objectToShow[i].SetActive(false);
			}
		}
	}
}

/*
 * Shows or hides menu objects by index: AddItem activates an entry and RemoveItem deactivates it.
 */
using UnityEngine;

public class Inventory : MonoBehaviour {

	public GameObject[] menuObjects;

	// Use this for initialization
	void Start () {
	
	}

	public void AddItem(int itemNum) {
		menuObjects[itemNum].SetActive(true);
	}

	public void RemoveItem(int itemNum) {
		menuObjects[itemNum].SetActive(false);
	}
}

/*
 * Sets the Animator's Open trigger when a collider tagged Interaction enters and Close when it
 * leaves, while Interact hands infoText to ShowText on the GameManager found at Start.
 */
using UnityEngine;

public class TriggerInteraction : MonoBehaviour {

	Animator myAnim;
	GameManager gameMan;

	public string infoText = string.Empty;

	// Use this for initialization
	void Start () {
		myAnim = GetComponent<Animator>();
		gameMan = FindObjectOfType<GameManager>();

	}

	void OnTriggerEnter(Collider target)
	{
		if (target.tag=="Interaction")
		{
			myAnim.SetTrigger("Open");
		}
	}


	void OnTriggerExit(Collider target) {
		if (target.tag == "Interaction")
		{
			myAnim.SetTrigger("Close");

		}
	}

	public void Interact() {
		gameMan.ShowText(infoText);
	}
}

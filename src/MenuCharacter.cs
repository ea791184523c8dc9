/*
 * Poses a menu character by setting the animator's Pose integer and the name label, then adds the
 * pose targets' local rotations to the hand bones each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuCharacter : MonoBehaviour {

	public Animator myAnim;
	public int animType;
	public Transform handL;
	public Transform handR;
	public Transform posL;
	public Transform posR;
	public bool hasIk = true;
	public string heroName = "NAME";
	public Text txtName;
	// Use this for initialization
	void Start () {
		myAnim.SetInteger("Pose", animType);
		txtName.text = heroName;
	}

	void OnEnable() {
		myAnim.SetInteger("Pose", animType);
		txtName.text = heroName;
	}

	/// <summary>
	/// Runs after the Animator has written the frame's pose, so the added rotation applies on top
	/// of the animated hands.
	/// </summary>
	void LateUpdate() {
		if (hasIk) {
			handL.eulerAngles += posL.localEulerAngles;
			handR.eulerAngles += posR.localEulerAngles;
		}
	}
}

using UnityEngine;

/// <summary>
/// This has no behaviour; both methods are empty.
/// </summary>
public class MenuController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

using UnityEngine;
using UnityEngine.SceneManagement;
using Photon.Pun;

/// <summary>
/// The script of "scene_loader": loads the scene that MenuManager asked for.
/// </summary>
public class SceneLoader : MonoBehaviour {

	void Start () {
		if (MenuManager.loadOnlineLevel) {
			PhotonNetwork.LoadLevel(MenuManager.nextSceneName);
		} else {
			SceneManager.LoadScene(MenuManager.nextSceneName);
		}
	}
}

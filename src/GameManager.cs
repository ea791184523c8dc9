using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {

	public static float Health = 100;
	public static bool lockControls = false;
	public static bool paused = false;

	public Transform[] spawnLocations;
	public GameObject[] bots;
	public Text txtInfo;
	public GameObject fadeScreen;

	void Start () {
		// The statics outlive the last match, so a new one starts unlocked and at full health.
		Health = 100;
		lockControls = false;
		if (!MenuManager.loadOnlineLevel) {
			for (int i = 0; i < MenuManager.totalBots && i < bots.Length; i++) {
				bots[i].SetActive(true);
			}
		}
	}

	public void ShowText(string text) {
		txtInfo.text = text;
	}

	public void FadeScreen() {
		fadeScreen.SetActive(true);
	}

	public void FadeOutScreen() {
		fadeScreen.SetActive(false);
	}
}

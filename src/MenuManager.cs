/*
 * Runs the main menu. On start it fills the labels, the selected guns and the character from
 * SavesManager statics. LateUpdate then spins the preview with the mouse, handles the
 * character-panel keys and, while earned XP remains, animates it into the experience bar and
 * levels. Settings, loadout, name and character are written to PlayerPrefs, and the character
 * index is also published as the Photon player property SelectedPlayer. Scene changes set the
 * static next-scene fields and load scene_loader, closing the Photon room first for online play.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using Photon.Pun;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;


public class MenuManager : MonoBehaviour {
	
	/// <summary>
	/// Holds the name of the next level/scene that should be loaded.
	/// </summary>
	public static string nextSceneName = string.Empty;
	public static string nextSceneQuote = string.Empty;
	/// <summary>
	/// These are static so the values persist across the scene load, and Start resets
	/// loadOnlineLevel to false.
	/// </summary>
	public static bool loadOnlineLevel = false;


	/// <summary>
	/// Bot count, kept between 1 and 5 by AddRemoveBots and static so it persists across scene
	/// loads.
	/// </summary>
	public static int totalBots = 5;
	public Text txtBots;
	float rotangle;

	public Animator camAnim;

	[Header("SETTINGS")]
	public Text txtPlayerName;
	public Text txtLevel;
	
	public Text txtLevelBig;
	public Text txtReward;
	public Text txtInvCamera;
	public Slider barSensitivity;

	public InputField inputName;

	public Image experienceBar;
	/// <summary>
	/// XP shown in the bar for the current level; nextLevelXpNeeded is the bar's full value.
	/// </summary>
	float xpBarAmmount;
	float nextLevelXpNeeded;
	public GameObject panelStart;
	public Text txtExperience;
	public GameObject panelExpGet;
	public GameObject panelExpOkButton;
	public GameObject panelCharacter;
	public GameObject panelAllMain;
	public GameObject panelInsideRoom;
	public GameObject panelSettingsRoom;
	public GameObject panelPressStart;
	public GameObject levelUpEffect;
	public GameObject[] characterObjects;
	public GameObject characterPlatform;

	public GameObject weaponsRootP;
	public GameObject weaponsRootS;

	public GameObject[] weaponsPrimObjects;
	public GameObject[] weaponsSecondObjects;
	public Image gunPrimSelected;
	public Image gunSecSelected;
	public Sprite[] gunPrimSprites;
	public Sprite[] gunSecSprites;

	public AudioSource menuMusic;

	public float rotSpeed = 10f;

	// Use this for initialization
	void Start () {
		loadOnlineLevel = false;
		txtBots.text = string.Empty + totalBots;
		barSensitivity.value = SavesManager.aimSensitivity;
		txtLevel.text = string.Empty + SavesManager.charLevel;
		txtPlayerName.text = string.Empty + SavesManager.playerName;
		inputName.text = string.Empty + SavesManager.playerName;
		ShowSelectedCharacter();
		// At menu start the threshold is 75 plus 25 per level, for example 125 at level 2. After a
		// level-up, LateUpdate uses 50 plus 50 per level instead.
		nextLevelXpNeeded = Mathf.Floor((75 + (SavesManager.charLevel * 25)));
		gunPrimSelected.sprite = gunPrimSprites[SavesManager.gunPrimSel];
		gunSecSelected.sprite = gunSecSprites[SavesManager.gunSecSel];
		txtReward.text = string.Empty;
		// XP is pending from a match, so the menu jumps to the experience panel with the bar at
		// the saved XP and hides the OK button until the drain finishes.
		if (SavesManager.gotXp > 0) {
			txtLevelBig.text = "Level " + SavesManager.charLevel;
			xpBarAmmount = SavesManager.charXp;
			experienceBar.fillAmount = SavesManager.charXp / nextLevelXpNeeded;
			panelStart.SetActive(false);
			panelExpOkButton.SetActive(false);
			panelPressStart.SetActive(false);
			panelAllMain.SetActive(true);
			panelExpGet.SetActive(true);
			camAnim.SetInteger("CamPos", 1);
		}
		if (SavesManager.invertCamera == 1) {
			txtInvCamera.text = "INVERT LOOK: ON";
		} else {
			txtInvCamera.text = "INVERT LOOK: OFF";
		}
		StartCoroutine(PlayMenuMusic());
	}

	/// <summary>
	/// Called after a loadout change to refresh the selected-gun icons.
	/// </summary>
	public void UpdateGunsprites() {
		gunPrimSelected.sprite = gunPrimSprites[SavesManager.gunPrimSel];
		gunSecSelected.sprite = gunSecSprites[SavesManager.gunSecSel];
	}

	/// <summary>
	/// Hides the character platform and the secondary root, then shows only the chosen primary gun;
	/// gunSelected must be a valid index.
	/// </summary>
	public void ShowPrimaryPreview(int gunSelected) {
		camAnim.SetInteger("CamPos", 2);
		characterPlatform.SetActive(false);
		weaponsRootS.SetActive(false);
		weaponsRootP.SetActive(true);
		for (int i = 0; i < weaponsPrimObjects.Length; i++) {
			weaponsPrimObjects[i].SetActive(false);
		}
		weaponsPrimObjects[gunSelected].SetActive(true);
	}

	public void ShowSecondaryPreview(int gunSelected) {
		camAnim.SetInteger("CamPos", 2);
		characterPlatform.SetActive(false);
		weaponsRootP.SetActive(false);
		weaponsRootS.SetActive(true);
		for (int i = 0; i < weaponsSecondObjects.Length; i++) {
			weaponsSecondObjects[i].SetActive(false);
		}
		weaponsSecondObjects[gunSelected].SetActive(true);
	}

	public void ShowCharacterPreview(int camState) {
		camAnim.SetInteger("CamPos", camState);
		weaponsRootP.SetActive(false);
		weaponsRootS.SetActive(false);
		characterPlatform.SetActive(true);
	}

	public void SaveWeaponLoadout() {
		PlayerPrefs.SetInt("SELMWP", SavesManager.gunPrimSel);
		PlayerPrefs.SetInt("SELSEC", SavesManager.gunSecSel);
		PlayerPrefs.Save();
	}

	void LateUpdate () {

		// Horizontal mouse motion, negated and scaled by rotSpeed, spins this object around the
		// world up axis.
		rotangle = -Input.GetAxis("Mouse X");
		transform.Rotate(0f, rotangle * rotSpeed, 0f, Space.World);

		// Opens the character panel only on the character platform, and only when no start, XP,
		// room or settings panel is showing.
		if (Input.GetButtonDown("Fire3") && !panelStart.activeInHierarchy &&
		    characterPlatform.activeInHierarchy && !panelExpGet.activeInHierarchy &&
		    !panelInsideRoom.activeInHierarchy &&
		    !panelSettingsRoom.activeInHierarchy)     {
			panelCharacter.SetActive(true);
			panelAllMain.SetActive(false);
			camAnim.SetInteger("CamPos", 1);
		}

		if (Input.GetButtonDown("Cancel") && characterPlatform.activeInHierarchy &&
		    panelCharacter.activeInHierarchy) {
			//close panel
			panelAllMain.SetActive(true);
			panelCharacter.SetActive(false);
			camAnim.SetInteger("CamPos", 0);
		}

		// Drains pending XP into the bar at 40 per level per second, for example 80 per second at
		// level 2. gotXp can end slightly below zero on the last frame.
		if (SavesManager.gotXp > 0) {
			SavesManager.gotXp -= (Time.deltaTime * (40 * SavesManager.charLevel));
			xpBarAmmount += (Time.deltaTime * (40 * SavesManager.charLevel));
			// Any excess over the threshold is dropped, the bar restarts at 0 and the level rises,
			// capped at 30. At the cap the bar still wraps without a level gain.
			if (xpBarAmmount > nextLevelXpNeeded) {
				xpBarAmmount = 0f;
				if (SavesManager.charLevel < 30) {
					levelUpEffect.SetActive(true);
					SavesManager.charLevel++;
					PlayerPrefs.SetInt("JSOVEW", SavesManager.charLevel);
					txtLevel.text = string.Empty + SavesManager.charLevel;
					txtLevelBig.text = "Level " + SavesManager.charLevel;
				}
				nextLevelXpNeeded = Mathf.Floor((50 + (SavesManager.charLevel * 50)));
				// Levels 3, 5, 9 and 15 show the weapon-unlocked message.
				switch(SavesManager.charLevel) {
					case 3:
						txtReward.text = "Weapon Unlocked!";
					break;

					case 5:
						txtReward.text = "Weapon Unlocked!";
					break;

					case 9:
						txtReward.text = "Weapon Unlocked!";
					break;

					case 15:
						txtReward.text = "Weapon Unlocked!";
					break;
				}
			}
			experienceBar.fillAmount = xpBarAmmount / nextLevelXpNeeded;
			txtExperience.text = "Experience\n" + Mathf.Floor(xpBarAmmount) + "/" +
				Mathf.Floor(nextLevelXpNeeded);
			SavesManager.charXp = xpBarAmmount;
			// Level and XP are set in PlayerPrefs every frame but written to disk only by the Save
			// call after the drain ends.
			PlayerPrefs.SetFloat("KISVRG", SavesManager.charXp);
		} else {
			// Runs after draining: it sets gotXp to 0, saves PlayerPrefs and shows the OK button.
			// The button's visibility keeps this from running again every frame.
			if (!panelExpOkButton.activeInHierarchy) {
				SavesManager.gotXp = 0;
				PlayerPrefs.Save();
				panelExpOkButton.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Keeps totalBots within 1 to 5 and refreshes the label only when it changes.
	/// </summary>
	public void AddRemoveBots(bool add) {
		if (add) {
			if (totalBots < 5) {
				totalBots++;
				txtBots.text = string.Empty + totalBots;
			}
		} else {
			if (totalBots > 1) {
				totalBots--;
				txtBots.text = string.Empty + totalBots;
			}
		}
	}


	public void SetCameraPosition(int pos) {
		camAnim.SetInteger("CamPos", pos);		
	}

	/// <summary>
	/// Offline load: records the target scene and goes through the scene_loader scene.
	/// </summary>
	public void ChangeScene(string sceneName) {
		loadOnlineLevel = false;
		nextSceneName = sceneName;
		SceneManager.LoadScene("scene_loader");
	}

	public void ChangeSceneOnline(string sceneName) {
		loadOnlineLevel = true;
		// A closed, hidden room can no longer be joined or listed in the lobby once the match
		// loads.
		PhotonNetwork.CurrentRoom.IsOpen = false;
		PhotonNetwork.CurrentRoom.IsVisible = false;
		nextSceneName = sceneName;
		SceneManager.LoadScene("scene_loader");
	}

	/// <summary>
	/// Sensitivity and invert look change only the statics; SaveSettings writes them to
	/// PlayerPrefs.
	/// </summary>
	public void SetSensitivity(float value) {
		barSensitivity.value = value;
		SavesManager.aimSensitivity = value;
	}

	public void SetInvertCamera() {
		if (SavesManager.invertCamera == 1) {
			SavesManager.invertCamera = 0;
			txtInvCamera.text = "INVERT LOOK: OFF";
		} else {
			SavesManager.invertCamera = 1;
			txtInvCamera.text = "INVERT LOOK: ON";
		}
	}

	public void SaveSettings() {
		PlayerPrefs.SetString("CHRNAM", SavesManager.playerName);
		PlayerPrefs.SetFloat("AIMSENS", SavesManager.aimSensitivity);
		PlayerPrefs.SetInt("INVCAM", SavesManager.invertCamera);
		PlayerPrefs.Save();
	}

	public void SavePlayerName() {
		SavesManager.playerName = inputName.text;
		txtPlayerName.text = SavesManager.playerName;
		PlayerPrefs.SetString("CHRNAM", SavesManager.playerName);
		PlayerPrefs.Save();
	}

	public void AutoFillPlayerName() {
		inputName.text = SavesManager.playerName;
	}

	void ShowSelectedCharacter() {
		for (int i = 0; i < characterObjects.Length; i++) {
			characterObjects[i].SetActive(false);
		}
		characterObjects[SavesManager.charSel].SetActive(true);
		// Publishes the choice so other clients can read it from this player's custom properties.
		Hashtable playerProp = new Hashtable() {{"SelectedPlayer",SavesManager.charSel}};
		PhotonNetwork.LocalPlayer.SetCustomProperties (playerProp);
	}

	/// <summary>
	/// Steps the character index and wraps at both ends, so with 4 characters, right from 3 gives 0
	/// and left from 0 gives 3. It then shows, publishes and saves the choice.
	/// </summary>
	public void SelectCharacter(bool selectLeft) {
		if (!selectLeft) {
			SavesManager.charSel++;
		}
		if (selectLeft) {
			SavesManager.charSel--;
		}
		if (SavesManager.charSel > characterObjects.Length-1) {
			SavesManager.charSel = 0;
		}
		if (SavesManager.charSel < 0) {
			SavesManager.charSel = characterObjects.Length-1;
		}
		for (int i = 0; i < characterObjects.Length; i++) {
 			characterObjects[i].SetActive(false);
		}
		characterObjects[SavesManager.charSel].SetActive(true);
		Hashtable playerProp = new Hashtable() {{"SelectedPlayer",SavesManager.charSel}};
		PhotonNetwork.LocalPlayer.SetCustomProperties (playerProp);
		PlayerPrefs.SetInt("SELCHR", SavesManager.charSel);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Waits half a second, then starts the music unless it is already playing.
	/// </summary>
	IEnumerator PlayMenuMusic() {
		yield return new WaitForSeconds(0.5f);
		if (!menuMusic.isPlaying) {
			menuMusic.Play();
		}
		yield return null;
	}
}

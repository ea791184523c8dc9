/*
 * Drives the main menu through the test harness. Each test seeds PlayerPrefs or the static
 * SavesManager fields, then loads or finds the MenuManager. It calls the menu's handlers or
 * presses inputs, advances Engine time, and asserts on named Text objects, panel activity and
 * saved prefs. Values the menu writes are checked after PlayerPrefs.Open(prefsFile), so they must
 * reach that file and not only memory.
 */
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest {

	[Fact]
	public void MenuOpensOnTheSavedProfile() {
		// Each pref set here is checked below against what Load shows; SELCHR 2 must show HEAVY
		// and must also reach the local player's SelectedPlayer property.
		PlayerPrefs.SetInt("JSOVEW", 4);
		PlayerPrefs.SetString("CHRNAM", "Ann");
		PlayerPrefs.SetFloat("AIMSENS", 2.5f);
		PlayerPrefs.SetInt("INVCAM", 1);
		PlayerPrefs.SetInt("SELCHR", 2);
		PlayerPrefs.SetInt("SELMWP", 4);
		PlayerPrefs.SetInt("SELSEC", 5);
		Load(Scenes.Menu);
		MenuManager menu = Find<MenuManager>();
		Assert.Equal(new[] { "4", "Ann", "Ann", "5", "INVERT LOOK: ON", "HEAVY" }, new[] { Text("Text Level"), Text("Text Name"),
			menu.inputName.text, Text("Text Bots"), Text("Text Invert"), Text("Text Character Name") });
		Assert.Equal(2.5f, menu.barSensitivity.value);
		Assert.Equal(2, PhotonNetwork.LocalPlayer.CustomProperties["SelectedPlayer"]);
		// The SELMWP and SELSEC values 4 and 5 index Scenes.sprites directly, so each
		// selected-weapon icon must be the same sprite object held at that slot.
		Assert.Same(Scenes.sprites[4], menu.gunPrimSelected.sprite);
		Assert.Same(Scenes.sprites[5], menu.gunSecSelected.sprite);
		// Music is silent through 0.48 s of running and starts on the next step, which pins its
		// delayed start to that window.
		Engine.Run(0.48f);
		Assert.False(menu.menuMusic.isPlaying);
		Engine.Step();
		Assert.True(menu.menuMusic.isPlaying);
	}

	[Fact]
	public void XpFromTheLastMatchDrainsIntoTheBarAndLevelsUp() {
		PlayerPrefs.SetInt("JSOVEW", 2);
		PlayerPrefs.SetFloat("KISVRG", 100f);
		SavesManager.gotXp = 30;
		Load(Scenes.Menu);
		MenuManager menu = Find<MenuManager>();
		// With XP pending, the gain panel is open right after load, and its OK button stays hidden
		// until the drain finishes.
		Assert.True(menu.panelExpGet.activeSelf);
		Assert.False(menu.panelExpOkButton.activeSelf);
		Engine.Run(1f);
		// 125 XP take level 2 to 3; the overflow is dropped and level 3 needs 200.
		Assert.Equal(new[] { "3", "Level 3", "Weapon Unlocked!", "Experience\n4/200" },
			new[] { Text("Text Level"), Text("Text Level Big"), Text("Text Reward"), Text("Text Experience") });
		// One second of running is enough to finish the drain, and the OK button appears once it
		// does.
		Assert.True(menu.panelExpOkButton.activeSelf);
		// Reading prefsFile back checks that the new level and remaining value were saved, not
		// just shown.
		PlayerPrefs.Open(prefsFile);
		Assert.Equal(3, PlayerPrefs.GetInt("JSOVEW"));
		Assert.Equal(4.8f, PlayerPrefs.GetFloat("KISVRG"), 3);
	}

	[Fact]
	public void LevelStopsAtThirtyWhileTheBarKeepsCycling() {
		// 5000 XP starting from 29 would pass 30 many times over, yet within five seconds the
		// pending amount must reach 0 while Text Level stops at "30".
		PlayerPrefs.SetInt("JSOVEW", 29);
		SavesManager.gotXp = 5000;
		Load(Scenes.Menu);
		Engine.Run(5f);
		Assert.Equal(0f, SavesManager.gotXp);
		Assert.Equal("30", Text("Text Level"));
	}

	[Fact]
	public void CharacterPanelOpensAndTheSelectionWrapsBothWays() {
		MenuManager menu = Find<MenuManager>();
		// Fire3 opens the character panel in place of the main panels, and Cancel reverses it.
		Press("Fire3");
		Assert.True(menu.panelCharacter.activeSelf && !menu.panelAllMain.activeSelf);
		Press("Cancel");
		Assert.True(!menu.panelCharacter.activeSelf && menu.panelAllMain.activeSelf);
		// A step each way lands first on 2 (HEAVY), which sets the Animator Pose and
		// SelectedPlayer, then on 0 (SOLDIER), which is saved under SELCHR; reaching 0 straight
		// after 2 needs the index to wrap.
		menu.SelectCharacter(true);
		Assert.Equal("HEAVY", Text("Text Character Name"));
		Assert.Equal(2, menu.characterObjects[2].GetComponent<Animator>().GetInteger("Pose"));
		Assert.Equal(2, PhotonNetwork.LocalPlayer.CustomProperties["SelectedPlayer"]);
		menu.SelectCharacter(false);
		Assert.Equal("SOLDIER", Text("Text Character Name"));
		Assert.Equal(0, PlayerPrefs.GetInt("SELCHR", -1));
		Transform hand = menu.characterObjects[0].GetComponent<MenuCharacter>().handL;
		float z = hand.eulerAngles.z;
		// One unit of Mouse X for one step turns the preview hand by +10 degrees in z and the menu
		// root by -10 in y, read back as 350 because Euler angles stay within 0 to 360.
		Input.SetAxis("Mouse X", 1f);
		Engine.Step();
		Assert.Equal((z + 10f) % 360f, hand.eulerAngles.z, 2);
		Assert.Equal(350f, menu.transform.eulerAngles.y, 2);
	}

	[Fact]
	public void LockedGunsShowTheirLevelAndUnlockedOnesAreKept() {
		MenuManager menu = Find<MenuManager>();
		GunUnlock shotgun = Go("Button Shotgun").GetComponent<GunUnlock>(), knife = Go("Button Knife").GetComponent<GunUnlock>();
		// The shotgun button starts in its locked colour, and selecting it shows the level it
		// needs instead of a price.
		Assert.Equal(shotgun.colorLocked, shotgun.myImage.color);
		shotgun.OnSelect(null);
		Assert.Equal("REACH LVL. 3", Text("Text Price"));
		Assert.Equal("Shotgun", Text("Text Gun Name"));
		Assert.True(menu.weaponsPrimObjects[1].activeInHierarchy && !menu.weaponsPrimObjects[0].activeInHierarchy);
		shotgun.SelectGun();
		Assert.Equal(1, SavesManager.gunPrimSel);
		// The knife shows no level text, and previewing it shows a secondary model while hiding
		// the whole primary rack.
		knife.OnSelect(null);
		Assert.Equal("", Text("Text Price"));
		Assert.True(menu.weaponsSecondObjects[1].activeInHierarchy && !menu.weaponsRootP.activeSelf);
		knife.SelectGun();
		Assert.Same(Scenes.sprites[5], menu.gunSecSelected.sprite);
		menu.ShowCharacterPreview(1);
		Assert.True(menu.characterPlatform.activeSelf && !menu.weaponsRootS.activeSelf);
		menu.SetCameraPosition(3);
		Assert.Equal(3, menu.camAnim.GetInteger("CamPos"));
		// SaveWeaponLoadout writes whatever the static selections hold, here 4 set directly and 5
		// from the knife.
		SavesManager.gunPrimSel = 4;
		menu.SaveWeaponLoadout();
		PlayerPrefs.Open(prefsFile);
		Assert.Equal(new[] { 4, 5 }, new[] { PlayerPrefs.GetInt("SELMWP"), PlayerPrefs.GetInt("SELSEC") });
	}

	[Fact]
	public void GunsUnlockByLevelWhenTheMenuShowsThemAgain() {
		GunUnlock sniper = Go("Button Sniper").GetComponent<GunUnlock>();
		GameObject panel = Find<MenuManager>().panelAllMain;
		// Raising the level alone does not unlock the sniper: selecting it leaves the choice at 1
		// until the panel is disabled and enabled again, which turns it white and lets the next
		// select take slot 4.
		SavesManager.charLevel = 5;
		sniper.SelectGun();
		Assert.Equal(1, SavesManager.gunPrimSel);
		panel.SetActive(false);
		panel.SetActive(true);
		Assert.Equal(Color.white, sniper.myImage.color);
		sniper.SelectGun();
		Assert.Equal(4, SavesManager.gunPrimSel);
	}

	[Fact]
	public void SettingsAndNameAreSavedAndComeBackAfterARestart() {
		MenuManager menu = Find<MenuManager>();
		VirtualKey keyboard = Find<VirtualKey>();
		menu.SetSensitivity(3f);
		menu.SetInvertCamera();
		menu.SaveSettings();
		// The autofilled name loses its last letter to Backspace and gains Z, giving "PlayeZ".
		menu.AutoFillPlayerName();
		keyboard.Backspace();
		keyboard.EnterLetter("Z");
		menu.SavePlayerName();
		Assert.Equal("PlayeZ", Text("Text Name"));
		// Backspace on an empty field must leave it empty rather than fail.
		menu.inputName.text = "";
		keyboard.Backspace();
		Assert.Equal("", menu.inputName.text);
		// Reopening prefs and reloading the menu act as a restart, and the sensitivity, invert
		// setting and name must all come back.
		PlayerPrefs.Open(prefsFile);
		Load(Scenes.Menu);
		Assert.Equal(3f, Find<MenuManager>().barSensitivity.value);
		Assert.Equal(new[] { "INVERT LOOK: ON", "PlayeZ" }, new[] { Text("Text Invert"), Text("Text Name") });
	}

	[Fact]
	public void BotCountStaysWithinOneToFiveAndTheMatchHasThatMany() {
		MenuManager menu = Find<MenuManager>();
		// Adding from the starting count shows 5, and five removals stop at 1 rather than 0, so
		// both ends are clamped.
		menu.AddRemoveBots(true);
		Assert.Equal("5", Text("Text Bots"));
		for (int i = 0; i < 5; i++) menu.AddRemoveBots(false);
		Assert.Equal("1", Text("Text Bots"));
		// From 1, a single add gives 2, and the offline match then spawns exactly that many
		// Enemy-tagged objects.
		menu.AddRemoveBots(true);
		menu.ChangeScene(Scenes.Offline);
		Engine.Run(0.06f);
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("Enemy").Length);
	}

	[Fact]
	public void ScenesChangeThroughTheLoaderOfflineAndOnline() {
		// ChangeScene passes through scene_loader for one step before the target scene becomes
		// current.
		Find<MenuManager>().ChangeScene(Scenes.Offline);
		Engine.Step();
		Assert.Equal("scene_loader", Engine.sceneName);
		Engine.Step();
		Assert.Equal(Scenes.Offline, Engine.sceneName);
		Load(Scenes.Menu);
		Room room = PhotonNetwork.CurrentRoom;
		// Going online closes and hides the current room at once, before the scene switch that
		// follows within 0.04 s.
		Find<MenuManager>().ChangeSceneOnline(Scenes.Online);
		Assert.False(room.IsOpen || room.IsVisible);
		Engine.Run(0.04f);
		Assert.Equal(Scenes.Online, Engine.sceneName);
	}
}

/*
 * Exercises the networked match. Tests enter the online scene from the menu, and some pair the
 * local player's WeaponsHandler with a second instance owned by a rival Player under the same view
 * ID. They then send RPCs through its PhotonView and assert on health, scores, tags, the timer
 * text and the return to the menu. Sharing the ViewID lets one RPC reach both instances, so a test
 * can check which side acts on it.
 */
using System;
using Photon.Pun;
using Photon.Pun.UtilityScripts;
using Photon.Realtime;
using UnityEngine;
using Xunit;

public class OnlineTests : GameTest {

	// The local player's view, and a copy of it that stands for the rival client's.
	WeaponsHandler mine, copy;
	readonly Player rival = new Player();

	static void GoOnline() {
		Find<MenuManager>().ChangeSceneOnline(Scenes.Online);
		Engine.Run(0.04f);
	}

	void Spawn() {
		GoOnline();
		Engine.Step();
		mine = Find<WeaponsHandler>();
		// The copy sits at z 50, so any movement it took from local input would show against that
		// fixed value.
		copy = Scenes.RemoteCopy("Player SOLDIER", rival, mine.photonView.ViewID, new Vector3(0f, 0f, 50f)).GetComponent<WeaponsHandler>();
		Engine.Step();
	}

	[Fact]
	public void DamageHurtsTheOwnersCopyOnlyAndAKillScoresTheKiller() {
		Spawn();
		// Only the owning instance applies the damage: the local one drops to 0 while the copy
		// keeps 100.
		mine.photonView.RPC("RpcDamage", RpcTarget.All, 100f, rival);
		Assert.Equal(new[] { 0f, 100f }, new[] { mine.health, copy.health });
		// One step later the death is resolved: the attacker scores 1, the victim gains no XP, the
		// copy moves to layer 2 and an automatic-ammo pickup appears.
		Engine.Step();
		Assert.Equal(1, rival.GetScore());
		Assert.Equal(0f, SavesManager.gotXp);
		Assert.Equal(2, copy.gameObject.layer);
		Assert.NotNull(Go("Ammo_Auto(Clone)"));
	}

	[Fact]
	public void NoScoreForAnExplosionAKillAfterTheGameEndsOrAFall() {
		Spawn();
		// An explosion, six seconds, damage from the rival and a second explosion together must
		// still leave the rival without a point.
		mine.SendMessage("OnTriggerEnter", Tagged("ExplosionTag"));
		Engine.Run(6f);
		mine.photonView.RPC("RpcDamage", RpcTarget.All, 50f, rival);
		mine.SendMessage("OnTriggerEnter", Tagged("ExplosionTag"));
		Engine.Step();
		Assert.Equal(0, rival.GetScore());
		// gameEnd is raised for the first kill only; the second kill gives nothing because the
		// body is at y -8, and the same call back at the origin scores.
		AsteroidsGameManager.gameEnd = true;
		mine.photonView.RPC("RpcKill", RpcTarget.AllViaServer, rival);
		AsteroidsGameManager.gameEnd = false;
		mine.transform.position = new Vector3(0f, -8f, 0f);
		mine.photonView.RPC("RpcKill", RpcTarget.AllViaServer, rival);
		Assert.Equal(0, rival.GetScore());
		mine.transform.position = Vector3.zero;
		mine.photonView.RPC("RpcKill", RpcTarget.AllViaServer, rival);
		Assert.Equal(1, rival.GetScore());
	}

	[Fact]
	public void TheOtherClientsCopyFollowsTheOwnerAndIgnoresInput() {
		Spawn();
		Assert.Equal(new[] { "Player", "Enemy" }, new[] { mine.tag, copy.tag });
		Engine.Run(1f);
		// The weapon swap and the shot reach the copy, while movement input leaves it at z 50 and
		// carries the owned instance past 0.5.
		Press("SwapWeapon");
		Assert.True(copy.weaponsObj[2].activeSelf && !copy.weaponsObj[1].activeSelf);
		Engine.Run(1f);
		Input.SetAxis("Vertical", 1f);
		Press("Fire1");
		Engine.Run(0.5f);
		Assert.Single(copy.weaponsObj[2].GetComponent<AudioSource>().played);
		Assert.Equal(50f, copy.transform.position.z);
		Assert.True(mine.transform.position.z > 0.5f);
		// Handing control to the rival leaves no Player-tagged object after one step.
		mine.photonView.Controller = rival;
		Engine.Step();
		Assert.Empty(GameObject.FindGameObjectsWithTag("Player"));
	}

	[Fact]
	public void TheMatchSpawnsTheChosenCharacterAndEndsBackAtTheMenuWithTheXp() {
		Find<MenuManager>().SelectCharacter(false);
		GoOnline();
		Assert.NotNull(Go("Player SCOUT(Clone)"));
		// The master writes its current network time as StartTime, and 1.5 s later the timer reads
		// 1:58.
		Assert.Equal(PhotonNetwork.Time, PhotonNetwork.CurrentRoom.CustomProperties["StartTime"]);
		Engine.Run(1.5f, 0.5f);
		Assert.Equal("1:58", Text("Text Timer"));
		PhotonView rivalView = Scenes.RemoteCopy("Player SOLDIER", rival, 9001, Vector3.zero).GetComponent<PhotonView>();
		// One kill is credited to an unrelated player and one to the local player, then time steps
		// in halves until gameEnd; a second later the client is back at the menu with no room and
		// the earned XP shown.
		rivalView.RPC("RpcKill", RpcTarget.AllViaServer, new Player());
		rivalView.RPC("RpcKill", RpcTarget.AllViaServer, PhotonNetwork.LocalPlayer);
		while (!AsteroidsGameManager.gameEnd) Engine.Step(0.5f);
		Engine.Run(1f);
		Assert.Equal(Scenes.Menu, Engine.sceneName);
		Assert.True(AsteroidsGameManager.gameEnd && GameManager.lockControls);
		Assert.Null(PhotonNetwork.CurrentRoom);
		Assert.Equal("Experience\n10/100", Text("Text Experience"));
	}

	[Fact]
	public void TheClockBorrowsAMinuteWhenTheSecondsRunOut() {
		GoOnline();
		// Seconds are shown unpadded, so the clock goes from 1:0 to 0:59 as the minute is
		// borrowed.
		Engine.Run(88.5f, 0.5f);
		Assert.Equal("1:0", Text("Text Timer"));
		Engine.Step(0.5f);
		Assert.Equal("0:59", Text("Text Timer"));
	}

	[Fact]
	public void ANonMasterReadsTheStartTimeTheMasterPublished() {
		// A non-master uses the StartTime already in the room, here 1.5 s old, so it also shows
		// 1:58; a room without one makes the load throw.
		PhotonNetwork.LocalPlayer.IsMasterClient = false;
		PhotonNetwork.CurrentRoom.CustomProperties["StartTime"] = PhotonNetwork.Time - 1.5;
		GoOnline();
		Assert.Equal("1:58", Text("Text Timer"));
		PhotonNetwork.CurrentRoom = new Room();
		Assert.Throws<NullReferenceException>(() => Load(Scenes.Online));
	}
}

// Starts the game as the engine would: the menu, a few of its buttons, "scene_loader" and the
// offline match against the bots, or with "online" the online match until its clock ends it; then
// the menu again with the XP gained. Prints what the screen would show.
using System;
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using Photon.Realtime;
using Object = UnityEngine.Object;

/// <summary>
/// The flow needs Scenes.Register to run before the first Engine.LoadScene; after that, each phase
/// only moves game time with Engine.Run or Engine.Step and reads labels back.
/// </summary>
static class Program {

	/// <summary>
	/// Looks a label up by the object name Scenes gives it, so renaming an object in Scenes breaks
	/// the lookup here.
	/// </summary>
	static string Show(string name) {
		return GameObject.Find(name).GetComponent<Text>().text;
	}

	static void ShowMenu() {
		Console.WriteLine("Menu: level " + Show("Text Level") + ", name " + Show("Text Name") + ", bots " + Show("Text Bots") + ", " +
			Show("Text Invert") + ", character " + Show("Text Character Name"));
	}

	static void ShowHud(string what) {
		// Health comes from GameManager's static field, which its Start resets to 100; it is
		// printed with no decimals.
		Console.WriteLine(what + ": ammo " + Show("Text Ammo") + ", health " + GameManager.Health.ToString("F0"));
	}

	static void Main(string[] args) {
		// Only an exact first argument "online" picks the online match; any other argument, or
		// none, plays offline.
		bool online = args.Length > 0 && args[0] == "online";
		// Register fills Engine.scenes with the scene builders, so it has to come before the first
		// LoadScene.
		Scenes.Register();
		Engine.LoadScene(Scenes.Menu);
		Engine.Run(1f);
		ShowMenu();
		MenuManager menu = Object.FindObjectOfType<MenuManager>();
		VirtualKey keyboard = Object.FindObjectOfType<VirtualKey>();
		menu.AddRemoveBots(false);
		menu.SelectCharacter(false);
		menu.AutoFillPlayerName();
		keyboard.Backspace();
		keyboard.EnterLetter("7");
		menu.SavePlayerName();
		ShowMenu();
		if (online) {
			// No server creates the room here, so one is set before the online change of scene.
			PhotonNetwork.CurrentRoom = new Room();
			menu.ChangeSceneOnline(Scenes.Online);
		} else {
			menu.ChangeScene(Scenes.Offline);
		}
		// Stepping one frame at a time prints each scene that the change passes through.
		Engine.Step();
		Console.WriteLine("Scene: " + Engine.sceneName);
		Engine.Step();
		Console.WriteLine("Scene: " + Engine.sceneName);
		Engine.Run(1f);
		ShowHud("Weapon drawn");
		if (online) {
			PlayOnline();
		} else {
			PlayOffline();
		}
		Engine.Run(1f);
		ShowMenu();
		Console.WriteLine(Show("Text Level Big") + ": " + Show("Text Experience").Replace("\n", " "));
	}

	static void PlayOffline() {
		Transform player = GameObject.Find("Player").transform;
		EnemyAI bot = GameObject.Find("Bot 0").GetComponent<EnemyAI>();
		// Counts only the bots GameManager.Start switched on, which is at most
		// MenuManager.totalBots of the five Scenes builds.
		Console.WriteLine("Bots in the match: " + GameObject.FindGameObjectsWithTag("Enemy").Length);
		// Holds forward for one second of game time, then lets go.
		Input.SetAxis("Vertical", 1f);
		Engine.Run(1f);
		Input.SetAxis("Vertical", 0f);
		Console.WriteLine("Walked to " + player.position);
		Input.Press("Aim");
		Engine.Run(0.5f);
		Console.WriteLine("Aiming: field of view " + Camera.main.fieldOfView.ToString("F0") + ", target locked " +
			GameObject.Find("Target Pointer").activeSelf);
		Input.Press("Fire1");
		Engine.Run(0.5f);
		Input.Release("Fire1");
		ShowHud("Fired at the bot");
		Console.WriteLine("Bot health " + bot.health);
		Input.Press("Reload");
		Engine.Run(2f);
		Input.Release("Reload");
		ShowHud("Reloaded");
		Input.Press("Fire1");
		// Four half-second steps keep fire held for two seconds; EnemyAI sets the bot's tag to
		// "Untagged" once its health reaches zero.
		for (int i = 0; i < 4; i++) {
			Engine.Run(0.5f);
			Console.WriteLine("Bot health " + bot.health + ", distance " + Vector3.Distance(bot.transform.position, player.position).ToString("F1") +
				", " + bot.tag);
		}
		Input.Release("Fire1");
		Input.Release("Aim");
		ShowHud("Bot down");
		Engine.LoadScene(Scenes.Menu);
	}

	static void PlayOnline() {
		Player rival = new Player();
		// An RPC reaches every view with the same ViewID, so the rival's 9001 has to differ from
		// the local IDs, which start at 1001.
		GameObject rivalCopy = Scenes.RemoteCopy("Player SOLDIER", rival, 9001, new Vector3(0f, 0f, 8f));
		Engine.Run(1f);
		Console.WriteLine("A rival joined as " + rivalCopy.tag + "; its client reports that we killed it");
		rivalCopy.GetComponent<PhotonView>().RPC("RpcKill", RpcTarget.AllViaServer, PhotonNetwork.LocalPlayer);
		Console.WriteLine("XP gained: " + SavesManager.gotXp);
		// Steps in 0.1 s frames until the online manager sets gameEnd; printing every 200 frames
		// shows the timer every 20 s of game time.
		for (int frame = 1; !AsteroidsGameManager.gameEnd; frame++) {
			Engine.Step(0.1f);
			if (frame % 200 == 0) Console.WriteLine("Timer " + Show("Text Timer"));
		}
		Console.WriteLine("Timer " + Show("Text Timer") + ": the match is over");
	}
}

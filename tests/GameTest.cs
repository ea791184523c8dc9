using System.IO;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the program afresh at the menu, on a new profile, and plays the example's scenes.
public abstract class GameTest {
	protected readonly string prefsFile = Path.GetTempFileName();

	protected GameTest() {
		Scenes.Register();
		Input.Reset();
		PlayerPrefs.Open(prefsFile);
		SavesManager.gotXp = 0;
		MenuManager.totalBots = 5;
		PhotonNetwork.LocalPlayer = new Player { IsMasterClient = true };
		PhotonNetwork.CurrentRoom = new Room();
		Load(Scenes.Menu);
	}

	protected static void Load(string scene) {
		Engine.LoadScene(scene);
		Engine.Step();
	}

	protected static T Find<T>() where T : Component {
		return Object.FindObjectOfType<T>();
	}

	protected static GameObject Go(string name) {
		return GameObject.Find(name);
	}

	protected static string Text(string name) {
		return Go(name).GetComponent<Text>().text;
	}

	protected static void Press(string button, float seconds = 0.02f) {
		Input.Press(button);
		Engine.Run(seconds);
		Input.Release(button);
	}

	// A collider of the world, sent to a trigger as the physics engine would send it.
	protected static Collider Tagged(string tag) {
		GameObject go = new GameObject(tag) { tag = tag };
		go.transform.position = new Vector3(0f, -100f, 0f);
		return go.AddComponent<Collider>();
	}
}

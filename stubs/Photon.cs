// Stand-in for Photon PUN (Photon.Pun, Photon.Realtime, ExitGames.Client.Photon and
// Photon.Pun.UtilityScripts): one process and no server. The host sets LocalPlayer and
// CurrentRoom as the server would and registers the prefabs that Instantiate takes by name. An RPC
// reaches every PhotonView with the same ViewID, so a second copy of a view stands for another
// client's copy.
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;

namespace ExitGames.Client.Photon {

	public class Hashtable : Dictionary<object, object> {
		public new object this[object key] {
			get { return TryGetValue(key, out object value) ? value : null; }
			set { base[key] = value; }
		}

		internal void Merge(Hashtable properties) {
			foreach (KeyValuePair<object, object> p in properties) this[p.Key] = p.Value;
		}
	}
}

namespace Photon.Realtime {

	public class Player {
		public bool IsMasterClient;
		public Hashtable CustomProperties = new Hashtable();

		public void SetCustomProperties(Hashtable propertiesToSet) { CustomProperties.Merge(propertiesToSet); }
	}

	public class Room {
		public bool IsOpen = true, IsVisible = true;
		public Hashtable CustomProperties = new Hashtable();

		public void SetCustomProperties(Hashtable propertiesToSet) { CustomProperties.Merge(propertiesToSet); }
	}
}

namespace Photon.Pun {

	public enum RpcTarget { All, Others, AllViaServer }

	public class PunRPC : System.Attribute { }

	public class PhotonView : MonoBehaviour {
		public int ViewID;
		public Player Owner, Controller;
		public bool IsMine { get { return Owner == PhotonNetwork.LocalPlayer; } }

		public void RPC(string methodName, RpcTarget target, params object[] parameters) {
			foreach (PhotonView view in Engine.objects.Select(g => g.GetComponent<PhotonView>()).Where(v => v != null && v.ViewID == ViewID).ToArray()) {
				if (target == RpcTarget.Others && view == this) continue;
				foreach (Component c in view.gameObject.components.ToArray()) {
					Engine.Call(c, methodName, parameters, m => m.IsDefined(typeof(PunRPC), true));
				}
			}
		}
	}

	public static class PhotonNetwork {
		public static Player LocalPlayer = new Player { IsMasterClient = true };
		public static Room CurrentRoom;
		public static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static int lastViewID;

		public static double Time { get { return UnityEngine.Time.now; } }

		public static void LoadLevel(string levelName) { Engine.LoadScene(levelName); }

		public static void LeaveRoom() { CurrentRoom = null; }

		// The prefab is kept inactive by the host, so the clone wakes owned by the local player.
		public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0) {
			GameObject go = Object.Instantiate(prefabs[prefabName]);
			go.transform.position = position;
			go.transform.rotation = rotation;
			PhotonView view = go.GetComponent<PhotonView>();
			view.ViewID = ++lastViewID * 1000 + 1;
			view.Owner = view.Controller = LocalPlayer;
			go.SetActive(true);
			return go;
		}
	}
}

namespace Photon.Pun.UtilityScripts {

	public static class PunPlayerScores {
		public static void AddScore(this Player player, int scoreToAddToCurrent) {
			player.SetCustomProperties(new Hashtable { { "score", player.GetScore() + scoreToAddToCurrent } });
		}

		public static int GetScore(this Player player) {
			return player.CustomProperties["score"] is int score ? score : 0;
		}
	}
}

// Stand-in for Unity's built-in components, physics queries and UI (UnityEngine, UnityEngine.UI,
// UnityEngine.EventSystems, UnityEngine.SceneManagement). Nothing is drawn or simulated: they hold
// their values, and Raycast and CheckSphere test the boxes of the active colliders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public class Camera : Component {
		public float fieldOfView = 50f;
		public float aspect = 16f / 9f;

		public static Camera main {
			get { return GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
		}

		public Ray ViewportPointToRay(Vector3 p) {
			float h = MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Ray(transform.position, transform.rotation * new Vector3((p.x - 0.5f) * 2f * h * aspect, (p.y - 0.5f) * 2f * h, 1f));
		}
	}

	/// <summary>
	/// A box of the given size around center, along the world axes.
	/// </summary>
	public class Collider : Component {
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public bool isTrigger;

		internal Vector3 min { get { return transform.position + center - size * 0.5f; } }
		internal Vector3 max { get { return transform.position + center + size * 0.5f; } }
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public bool isKinematic;
	}

	public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

	public struct Ray {
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) {
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit {
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider.transform; } }
	}

	public struct LayerMask {
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Enemy", "Player", "BulletEnemy" };
		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

		public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
		/// <summary>
		/// The layers are summed here, so a repeated name counts twice and an unknown name adds 1
		/// &lt;&lt; -1, the sign bit; Unity's GetMask ORs the layers and skips names it doesn't
		/// know.
		/// </summary>
		public static int GetMask(params string[] layerNames) { return layerNames.Sum(n => 1 << NameToLayer(n)); }
	}

	public static class Physics {
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		static IEnumerable<Collider> Colliders(int mask, bool withTriggers) {
			// Only the first Collider of each active object on a masked layer is tested in this
			// stub, while Unity tests every collider.
			return Engine.objects.Where(g => g.activeInHierarchy && (mask & (1 << g.layer)) != 0).Select(g => g.GetComponent<Collider>())
				.Where(c => c != null && (withTriggers || !c.isTrigger));
		}

		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask) {
			return Raycast(ray.origin, ray.direction, out hit, maxDistance, layerMask);
		}

		// A ray that starts inside a box does not hit it, as in Unity.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask) {
			hit = new RaycastHit { distance = maxDistance };
			direction = direction.normalized;
			foreach (Collider c in Colliders(layerMask, true)) {
				Vector3 min = c.min, max = c.max;
				float near = 0f, far = hit.distance;
				int axis = -1;
				for (int i = 0; i < 3; i++) {
					if (MathF.Abs(direction[i]) < 1e-7f) {
						if (origin[i] < min[i] || origin[i] > max[i]) far = -1f;
						continue;
					}
					float t1 = (min[i] - origin[i]) / direction[i], t2 = (max[i] - origin[i]) / direction[i];
					if (MathF.Min(t1, t2) > near) {
						near = MathF.Min(t1, t2);
						axis = i;
					}
					far = MathF.Min(far, MathF.Max(t1, t2));
				}
				if (axis >= 0 && near <= far) {
					Vector3 normal = Vector3.zero;
					normal[axis] = -MathF.Sign(direction[axis]);
					hit = new RaycastHit { point = origin + direction * near, normal = normal, distance = near, collider = c };
				}
			}
			return hit.collider != null;
		}

		public static bool CheckSphere(Vector3 position, float radius, int layerMask, QueryTriggerInteraction queryTriggerInteraction) {
			return Colliders(layerMask, queryTriggerInteraction != QueryTriggerInteraction.Ignore).Any(c =>
				(new Vector3(Mathf.Clamp(position.x, c.min.x, c.max.x), Mathf.Clamp(position.y, c.min.y, c.max.y),
					Mathf.Clamp(position.z, c.min.z, c.max.z)) - position).magnitude <= radius);
		}
	}

	public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

	/// <summary>
	/// Keeps its parameters; a trigger reads as a true bool, as GetBool reads it in Unity.
	/// </summary>
	public class Animator : Component {
		Dictionary<string, object> parameters = new Dictionary<string, object>();

		public void SetInteger(string name, int value) { parameters[name] = value; }
		public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) ? (int)v : 0; }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && (bool)v; }
		public void SetTrigger(string name) { parameters[name] = true; }
		/// <summary>
		/// The IK calls do nothing in this stub, unlike Unity, which moves the limb toward the goal
		/// during the IK pass.
		/// </summary>
		public void SetIKPositionWeight(AvatarIKGoal goal, float value) { }
		public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { }
	}

	public class AudioClip : Object { }

	/// <summary>
	/// Records what it plays.
	/// </summary>
	public class AudioSource : Component {
		public bool isPlaying;
		public List<AudioClip> played = new List<AudioClip>();

		/// <summary>
		/// isPlaying never goes back to false in this stub, unlike Unity, where it does once the
		/// clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void PlayOneShot(AudioClip clip) { played.Add(clip); }
	}

	public class ParticleSystem : Component {
		public bool isPlaying;

		public void Play() { isPlaying = true; }
	}

	public class LineRenderer : Component {
		Vector3[] positions = new Vector3[0];

		public int positionCount { get { return positions.Length; } set { Array.Resize(ref positions, value); } }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public Vector3 GetPosition(int index) { return positions[index]; }
	}

	public class Sprite : Object { }

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1f) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color(1f, 1f, 1f); } }
	}
}

namespace UnityEngine.UI {

	public class Text : Component {
		public string text = string.Empty;
	}

	public class Image : Component {
		public Sprite sprite;
		public float fillAmount = 1f;
		public Color color = Color.white;
	}

	public class Slider : Component {
		public float value;
	}

	public class InputField : Component {
		public string text = string.Empty;
	}
}

namespace UnityEngine.EventSystems {

	public class BaseEventData { }

	public interface ISelectHandler {
		void OnSelect(BaseEventData eventData);
	}
}

namespace UnityEngine.SceneManagement {

	public static class SceneManager {
		public static void LoadScene(string sceneName) {
			Engine.LoadScene(sceneName);
		}
	}
}

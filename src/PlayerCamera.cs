using UnityEngine;

/// <summary>
/// Follows the target from behind and looks with the mouse, at the sensitivity and invert set in the menu.
/// </summary>
public class PlayerCamera : MonoBehaviour {

	public Transform target;
	public Vector3 offset = new Vector3(0f, 1.5f, -3f);
	float yaw;
	float pitch;

	void LateUpdate () {
		if (target == null) {
			return;
		}
		yaw += Input.GetAxis("Mouse X") * SavesManager.aimSensitivity;
		if (SavesManager.invertCamera == 1) {
			pitch += Input.GetAxis("Mouse Y") * SavesManager.aimSensitivity;
		} else {
			pitch -= Input.GetAxis("Mouse Y") * SavesManager.aimSensitivity;
		}
		pitch = Mathf.Clamp(pitch, -60f, 60f);
		transform.rotation = Quaternion.Euler(pitch, yaw, 0f);
		transform.position = target.position + transform.rotation * offset;
	}

	/// <summary>
	/// Sent by WeaponsHandler when it locks on its enemy.
	/// </summary>
	public void FaceEnemy() {
		Transform enemy = target.GetComponent<WeaponsHandler>().enemy;
		if (enemy != null) {
			Vector3 look = Quaternion.LookRotation(enemy.position - target.position).eulerAngles;
			yaw = look.y;
		}
	}
}

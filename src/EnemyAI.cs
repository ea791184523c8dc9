using UnityEngine;
using System.Collections;

/// <summary>
/// A bot of the offline match. Once hit it turns to the player, closes in and hurts them in range.
/// </summary>
public class EnemyAI : MonoBehaviour {

	public float health = 100;
	public int damage = 10;
	public float moveSpeed = 2f;
	public float attackRange = 2f;
	public float attackRate = 1f;
	public float hideDelay = 3f;
	bool alerted = false;
	bool isDead = false;
	float attackTimer = 0;
	WeaponsHandler player;

	void Start () {
		player = FindObjectOfType<WeaponsHandler>();
	}

	void Update () {
		if (isDead || !alerted || player == null) {
			return;
		}
		Vector3 toPlayer = player.transform.position - transform.position;
		toPlayer.y = 0f;
		transform.rotation = Quaternion.LookRotation(toPlayer);
		if (toPlayer.magnitude > attackRange) {
			transform.position += toPlayer.normalized * moveSpeed * Time.deltaTime;
		} else {
			attackTimer -= Time.deltaTime;
			if (attackTimer <= 0) {
				attackTimer = attackRate;
				player.TakeDamage(damage);
			}
		}
	}

	/// <summary>
	/// Sent by Gun as a float and by HeadCollider as an int.
	/// </summary>
	public void TakeDamage(float amount) {
		if (isDead) {
			return;
		}
		health -= amount;
		if (health <= 0) {
			// A kill gives the same 10 XP as an online kill.
			isDead = true;
			gameObject.tag = "Untagged";
			SavesManager.gotXp += 10;
			StartCoroutine(HideBody());
		}
	}

	public void HitByPlayer(bool hit) {
		alerted = hit;
	}

	IEnumerator HideBody() {
		yield return new WaitForSeconds(hideDelay);
		gameObject.SetActive(false);
	}
}

/*
 * Forwards head-collider damage to the linked enemy AI, dropping the hit position.
 */
using UnityEngine;

public class HeadCollider : MonoBehaviour {

	public EnemyAI myAi;

	public void TakeDamage(int damage, Vector3 hitPos) {
		Debug.Log("Headshot");
		myAi.SendMessage("TakeDamage", damage);
	}
}

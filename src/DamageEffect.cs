using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// The pooled damage number: shows showText, then disables itself so the pool can hand it out again.
/// </summary>
public class DamageEffect : MonoBehaviour {

	public string showText = string.Empty;
	public Text txtDamage;
	public float showTime = 1f;

	void OnEnable () {
		txtDamage.text = showText;
		StartCoroutine(HideEffect());
	}

	IEnumerator HideEffect() {
		yield return new WaitForSeconds(showTime);
		gameObject.SetActive(false);
	}
}

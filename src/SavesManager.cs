using UnityEngine;

/// <summary>
/// Loads the saved profile under the keys the menu saves it with. gotXp, the XP of the last match,
/// is not saved.
/// </summary>
public class SavesManager : MonoBehaviour {

	public static int charLevel = 1;
	public static float charXp = 0;
	public static float gotXp = 0;
	public static int gunPrimSel = 1;
	public static int gunSecSel = 2;
	public static int charSel = 0;
	public static string playerName = "Player";
	public static float aimSensitivity = 1f;
	public static int invertCamera = 0;

	void Awake () {
		// A new profile starts at level 1 with weapon 1 and 2; weapon 0 is no gun.
		charLevel = PlayerPrefs.GetInt("JSOVEW", 1);
		charXp = PlayerPrefs.GetFloat("KISVRG", 0);
		gunPrimSel = PlayerPrefs.GetInt("SELMWP", 1);
		gunSecSel = PlayerPrefs.GetInt("SELSEC", 2);
		charSel = PlayerPrefs.GetInt("SELCHR", 0);
		playerName = PlayerPrefs.GetString("CHRNAM", "Player");
		aimSensitivity = PlayerPrefs.GetFloat("AIMSENS", 1f);
		invertCamera = PlayerPrefs.GetInt("INVCAM", 0);
	}
}

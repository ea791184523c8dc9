/*
 * Menu tile for one gun. Each enable locks the tile and tints its image when the saved character
 * level is below levelNeeded. Selecting it shows the level requirement if locked and asks the menu
 * manager for a preview. SelectGun, on unlocked tiles only, stores gunID as the primary or
 * secondary choice and refreshes the menu's gun icons.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GunUnlock : MonoBehaviour, ISelectHandler {

	public Text txtPrice;
	public Text txtName;
	bool isLocked;
	public int gunID;
	public int previewNum;
	public MenuManager menuMan;
	public Image myImage;
	public bool isPrimary = true;
	public int levelNeeded = 1;
	public Color colorLocked;
	public string gunName = "M4";

	// Use this for initialization
	void Start () {
	
	}

	void OnEnable() {
		if (SavesManager.charLevel >= levelNeeded) {
			isLocked = false;
			myImage.color = Color.white;
		} else {
			isLocked = true;
			myImage.color = colorLocked;
		}
	}

	public void OnSelect(BaseEventData eventData) {
		if (isLocked) {
			txtPrice.text = "REACH LVL. "  + levelNeeded;
		} else {
			txtPrice.text = string.Empty;
		}
		if (isPrimary) {
			menuMan.ShowPrimaryPreview(previewNum);
		} else {
			menuMan.ShowSecondaryPreview(previewNum);
		}
		txtName.text = gunName;
	}

	public void SelectGun() {
		if (!isLocked) {
			if (isPrimary) {
				SavesManager.gunPrimSel = gunID;
				// Saved right away under the same keys that MenuManager.SaveWeaponLoadout uses.
				PlayerPrefs.SetInt("SELMWP", SavesManager.gunPrimSel);
			} else {
				SavesManager.gunSecSel = gunID;
				PlayerPrefs.SetInt("SELSEC", SavesManager.gunSecSel);
			}
			PlayerPrefs.Save();
			menuMan.UpdateGunsprites();
		}
	}
}

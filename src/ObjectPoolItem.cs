/*
 * Serializable settings record holding a prefab, a pool amount and an expand flag.
 */
using UnityEngine;

[System.Serializable]
public class ObjectPoolItem {
	
	public int amountToPool;
	public GameObject objectToPool;
	public bool shouldExpand;

}

/*
 * Keeps inactive clones of each template, all made in Awake, and hands out any clone that is
 * inactive and carries the name asked for. When no clone is free, a template marked shouldExpand
 * gets one more clone; otherwise the caller gets null. A clone goes back to the pool just by being
 * deactivated.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPooler : MonoBehaviour {

	public static ObjectPooler SharedInstance;
	public List<ObjectPoolItem> itemsToPool;
	List<GameObject> pooledObjects;

	void Awake () {
		// Callers reach the pool through SharedInstance, so they need this Awake to have run
		// first.
		SharedInstance = this;
		pooledObjects = new List<GameObject>();
		foreach (ObjectPoolItem item in itemsToPool) {
			for (int i = 0; i < item.amountToPool; i++) {
				AddObject(item);
			}
		}
	}

	/// <summary>
	/// Names are the clones' own, e.g. "Particle_Damage(Clone)".
	/// </summary>
	public GameObject GetPooledObject(string name) {
		for (int i = 0; i < pooledObjects.Count; i++) {
			if (!pooledObjects[i].activeInHierarchy && pooledObjects[i].name == name) {
				return pooledObjects[i];
			}
		}
		foreach (ObjectPoolItem item in itemsToPool) {
			if (item.shouldExpand && item.objectToPool.name + "(Clone)" == name) {
				return AddObject(item);
			}
		}
		return null;
	}

	GameObject AddObject(ObjectPoolItem item) {
		GameObject obj = Instantiate(item.objectToPool);
		obj.SetActive(false);
		pooledObjects.Add(obj);
		return obj;
	}
}

using UnityEngine;
using System.Collections.Generic;

// Пул объектов префаба: выключенные объекты используются заново
public class PoolCtl : MonoBehaviour {
	[HideInInspector] public PoolCtl cPrefabPool; //пул префаба, из которого взят объект
	List<GameObject> arrPooled = new List<GameObject>();

	//свободный (выключенный) объект пула или новый; cOwner - объект из пула (null - вызов у префаба)
	public GameObject GetPooledInstance(PoolCtl cOwner) {
		// A pooled copy hands the request to its prefab's pool, so copies never keep pools of
		// their own.
		if(cOwner != null && cOwner.cPrefabPool != null) return cOwner.cPrefabPool.GetPooledInstance(null);
		// An inactive object counts as free; destroyed entries stay in the list and are skipped.
		foreach(GameObject go in arrPooled)
			if(go != null && !go.activeSelf) return go;
		GameObject cGO = Instantiate(gameObject);
		cGO.GetComponent<PoolCtl>().cPrefabPool = this;
		arrPooled.Add(cGO);
		return cGO;
	}
}

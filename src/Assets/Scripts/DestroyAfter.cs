using UnityEngine;

// Уничтожение объекта через заданное время (объект из пула только выключается)
public class DestroyAfter : MonoBehaviour {
	bool bDestr = false;
	float fDestrTime;

	//последний вызов главный
	public void DestrAfter(float fSec) {
		bDestr = true;
		fDestrTime = Time.time + fSec;
	}

	void Update() {
		if(!bDestr || Time.time < fDestrTime) return;
		bDestr = false;
		if(GetComponent<PoolCtl>() != null) gameObject.SetActive(false);
		else Destroy(gameObject);
	}
}

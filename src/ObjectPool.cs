using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps copies of prefabs under its own transform: Spawn reuses an inactive copy or makes one,
/// and GameObject.Recycle() puts a copy back, inactive.
/// </summary>
public class ObjectPool : MonoBehaviour
{
	private Dictionary<GameObject, List<GameObject>> copies = new Dictionary<GameObject, List<GameObject>>();

	public GameObject Spawn(GameObject prefab)
	{
		List<GameObject> list;
		if (!copies.TryGetValue(prefab, out list)) {
			list = new List<GameObject>();
			copies[prefab] = list;
		}
		list.RemoveAll(o => o == null);

		GameObject go = null;
		foreach (GameObject o in list) {
			if (!o.activeSelf) {
				go = o;
				break;
			}
		}
		if (go == null) {
			go = Instantiate(prefab) as GameObject;
			go.name = prefab.name;
			go.transform.SetParent(transform, false);
			go.AddComponent<PoolCopy>().pool = this;
			list.Add(go);
		}

		go.SetActive(true);
		go.SendMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
		return go;
	}

	public void Put(GameObject go)
	{
		go.SetActive(false);
		if (go.transform.parent != transform) {
			go.transform.SetParent(transform, false);
		}
	}
}

/// <summary> Set on each copy by Spawn: the pool that made it. </summary>
public class PoolCopy : MonoBehaviour
{
	public ObjectPool pool;
}

public static class ObjectPoolExtensions
{
	/// <summary>
	/// Back to its pool, inactive; an object no pool made is destroyed.
	/// </summary>
	public static void Recycle(this GameObject go)
	{
		PoolCopy copy = go.GetComponent<PoolCopy>();
		if (copy != null && copy.pool != null) {
			copy.pool.Put(go);
		} else {
			Object.Destroy(go);
		}
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps copies of prefabs under its own transform: Spawn reuses an inactive copy or makes one,
/// and GameObject.Recycle() puts a copy back, inactive.
/// </summary>
public class ObjectPool : MonoBehaviour
{
	private static readonly List<ObjectPool> pools = new List<ObjectPool>();

	private Dictionary<GameObject, List<GameObject>> copies = new Dictionary<GameObject, List<GameObject>>();
	private HashSet<GameObject> members = new HashSet<GameObject>();

	void Awake()
	{
		if (!pools.Contains(this)) pools.Add(this);
	}

	void OnDestroy()
	{
		pools.Remove(this);
	}

	public GameObject Spawn(GameObject prefab)
	{
		Awake();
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
			list.Add(go);
			members.Add(go);
		}

		go.SetActive(true);
		go.SendMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
		return go;
	}

	public bool Owns(GameObject go)
	{
		return members.Contains(go);
	}

	public void Put(GameObject go)
	{
		go.SetActive(false);
		if (go.transform.parent != transform) {
			go.transform.SetParent(transform, false);
		}
	}

	/// <summary>
	/// The live pool that made go, or null.
	/// </summary>
	public static ObjectPool PoolOf(GameObject go)
	{
		pools.RemoveAll(p => p == null);
		foreach (ObjectPool p in pools) {
			if (p.Owns(go)) return p;
		}
		return null;
	}
}

public static class ObjectPoolExtensions
{
	/// <summary>
	/// Back to its pool, inactive; an object no pool made is destroyed.
	/// </summary>
	public static void Recycle(this GameObject go)
	{
		ObjectPool pool = ObjectPool.PoolOf(go);
		if (pool != null) {
			pool.Put(go);
		} else {
			Object.Destroy(go);
		}
	}
}

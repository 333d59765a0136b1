using System;
using System.Collections.Generic;
using UnityEngine;

// Pool of pooled objects made from named prefabs. The scene holds one OPool with the prefabs
// (card0..card52, the seats Holdem<slot>); each collection keeps its own despawned objects, under
// this object and inactive, until a Spawn of the same name takes one back.
public class OPool : MonoBehaviour
{
	private static OPool instance;

	public GameObject[] prefabs;

	private Dictionary<string, Stack<Transform>> pools = new Dictionary<string, Stack<Transform>>();

	private void Awake()
	{
		OPool.instance = this;
	}

	// Places the object under parent at position and eulers, local or world ones.
	public static Transform Spawn(string collection, string name, Vector3 position, Transform parent, bool local, Vector3 eulers)
	{
		GameObject prefab = Array.Find<GameObject>(OPool.instance.prefabs, (GameObject p) => p.name == name);
		Stack<Transform> pool = OPool.instance.Pool(collection, name);
		Transform transform = (pool.Count > 0) ? pool.Pop() : UnityEngine.Object.Instantiate<GameObject>(prefab).transform;
		transform.SetParent(parent, false);
		// A reused object may have been scaled, e.g. the flying back of a table card.
		transform.localScale = prefab.transform.localScale;
		if (local)
		{
			transform.localPosition = position;
			transform.localEulerAngles = eulers;
		}
		else
		{
			transform.position = position;
			transform.eulerAngles = eulers;
		}
		transform.gameObject.SetActive(true);
		return transform;
	}

	// Also takes the object off its parent, so loops that despawn a parent's children one by one end.
	public static void Despawn(string collection, Transform transform)
	{
		transform.gameObject.SetActive(false);
		transform.SetParent(OPool.instance.transform, false);
		OPool.instance.Pool(collection, transform.name.Replace("(Clone)", string.Empty)).Push(transform);
	}

	private Stack<Transform> Pool(string collection, string name)
	{
		Stack<Transform> pool;
		if (!this.pools.TryGetValue(collection + "/" + name, out pool))
		{
			pool = new Stack<Transform>();
			this.pools[collection + "/" + name] = pool;
		}
		return pool;
	}
}

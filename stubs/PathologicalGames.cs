/*
 * Stand-in for the PathologicalGames PoolManager: a named pool of reusable objects. Spawn wakes an
 * idle copy of the named prefab, or makes one, under the pool; Despawn puts it back to sleep. Not
 * the library.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
	}

	public class SpawnPool : MonoBehaviour
	{
		public string poolName;
		/// <summary>The prefabs this pool can spawn, by name.</summary>
		public readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		readonly List<Transform> spawned = new List<Transform>();

		void Awake() { PoolManager.Pools[poolName] = this; }
		void OnDestroy() { if (PoolManager.Pools.TryGetValue(poolName, out SpawnPool p) && p == this) PoolManager.Pools.Remove(poolName); }

		public Transform Spawn(string prefabName, Vector3 position, Quaternion rotation)
		{
			Transform t = spawned.FirstOrDefault(s => s != null && !s.gameObject.activeSelf && s.name == prefabName);
			if (t == null)
			{
				GameObject g = (GameObject)Instantiate(prefabs[prefabName], position, rotation);
				g.name = prefabName;
				g.transform.SetParent(transform, true);
				t = g.transform;
				spawned.Add(t);
			}
			t.position = position;
			t.rotation = rotation;
			t.gameObject.SetActive(true);
			return t;
		}

		public void Despawn(Transform instance) { instance.gameObject.SetActive(false); }
	}
}

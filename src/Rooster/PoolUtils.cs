/*
 * Keeps one list per prefab of every copy it has made. Spawn reuses the first inactive copy,
 * moving it and reactivating it, and instantiates a new copy only when every existing one is
 * active. Despawn only deactivates a copy, so it goes back into the pool without being destroyed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rooster
{
    /// <summary>
    /// Reuses despawned copies of a prefab rather than instantiating new ones.
    /// </summary>
    public static class PoolUtils {
        private static readonly Dictionary<Transform, List<Transform>> pools = new Dictionary<Transform, List<Transform>>();

        public static Transform Spawn(Transform prefab, Vector3 position) {
            if (!pools.TryGetValue(prefab, out var pool)) {
                pools[prefab] = pool = new List<Transform>();
            }
            // Copies destroyed by a scene load are dropped.
            pool.RemoveAll(item => item == null);
            // A reused copy is moved before SetActive, so its OnEnable already sees the new
            // position.
            var spawned = pool.FirstOrDefault(item => !item.gameObject.activeSelf);
            if (spawned == null) {
                spawned = Object.Instantiate(prefab, position, Quaternion.identity);
                pool.Add(spawned);
            } else {
                spawned.position = position;
                spawned.gameObject.SetActive(true);
            }
            return spawned;
        }

        public static void Despawn(Transform item) {
            item.gameObject.SetActive(false);
        }
    }
}

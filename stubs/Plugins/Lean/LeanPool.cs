// Stand-in for Lean Pool's LeanPool (Lean.Pool): Spawn hands out an idle clone of the prefab (made with
// Instantiate when none is idle) under the given parent and active; Despawn makes a clone idle again: it goes
// inactive under a hidden holder object of its prefab's pool, to be handed out by the next Spawn. IPoolable
// components hear OnSpawn and OnDespawn. An object that no pool spawned is destroyed.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace Lean.Pool
{
    public static class LeanPool
    {
        private class Pool
        {
            public GameObject Prefab;
            public LeanPoolHolder Holder;
            public readonly List<GameObject> Idle = new List<GameObject>();
        }

        private static readonly Dictionary<GameObject, Pool> pools = new Dictionary<GameObject, Pool>();
        private static readonly Dictionary<GameObject, Pool> links = new Dictionary<GameObject, Pool>();

        static LeanPool()
        {
            // On the host's Player.Resetting both tables are emptied, so the next Spawn starts a
            // fresh pool and clones spawned earlier count as unpooled, which Despawn then
            // destroys; Lean Pool itself has no such reset hook.
            Player.Resetting += () =>
            {
                pools.Clear();
                links.Clear();
            };
        }

        public static T Spawn<T>(T prefab, Transform parent = null, bool worldPositionStays = false) where T : Component
        {
            GameObject prefabObject = prefab.gameObject;
            Pool pool;
            if (!pools.TryGetValue(prefabObject, out pool))
            {
                pool = new Pool { Prefab = prefabObject };
                pools.Add(prefabObject, pool);
            }

            GameObject clone = null;
            while (pool.Idle.Count > 0 && clone == null)
            {
                clone = pool.Idle[pool.Idle.Count - 1];
                pool.Idle.RemoveAt(pool.Idle.Count - 1);
            }

            T component;
            if (clone != null)
            {
                clone.transform.SetParent(parent, worldPositionStays);
                clone.transform.localPosition = prefabObject.transform.localPosition;
                clone.transform.localRotation = prefabObject.transform.localRotation;
                clone.transform.localScale = prefabObject.transform.localScale;
                clone.SetActive(true);
                component = clone.GetComponent<T>();
            }
            else
            {
                component = Object.Instantiate(prefab, parent, worldPositionStays);
                clone = component.gameObject;
                clone.SetActive(true);
            }
            links[clone] = pool;

            foreach (MonoBehaviour behaviour in clone.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (behaviour is IPoolable poolable) poolable.OnSpawn();
            }
            return component;
        }

        public static void Despawn(Component clone, float delay = 0f)
        {
            if (clone == null) return;
            Despawn(clone.gameObject, delay);
        }

        private static void Despawn(GameObject clone, float delay)
        {
            if (clone == null) return;
            Pool pool;
            if (!links.TryGetValue(clone, out pool))
            {
                Object.Destroy(clone, delay);
                return;
            }
            if (pool.Holder == null)
            {
                var holder = new GameObject("[LeanPool] " + pool.Prefab.name);
                holder.SetActive(false);
                pool.Holder = holder.AddComponent<LeanPoolHolder>();
            }
            if (delay > 0f)
            {
                var runner = new GameObject("[LeanPool] delay").AddComponent<LeanPoolHolder>();
                runner.StartCoroutine(runner.DespawnLater(clone, delay));
                return;
            }

            links.Remove(clone);
            foreach (MonoBehaviour behaviour in clone.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (behaviour is IPoolable poolable) poolable.OnDespawn();
            }
            clone.SetActive(false);
            clone.transform.SetParent(pool.Holder.transform, false);
            pool.Idle.Add(clone);
        }

        internal sealed class LeanPoolHolder : MonoBehaviour
        {
            internal IEnumerator DespawnLater(GameObject clone, float delay)
            {
                yield return new WaitForSeconds(delay);
                Despawn(clone, 0f);
                Destroy(gameObject);
            }
        }
    }
}

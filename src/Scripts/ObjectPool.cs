/*
 * Reuses GameObjects through a static dictionary of queues keyed by object name. Spawned copies
 * are renamed to the source object's name so that RemoveObject can find their queue; an object
 * whose name has no queue is destroyed instead. GetObject creates the queue on the first request,
 * so anything spawned through the pool can later be returned to it. PrequeuedObjects are
 * instantiated inactive at Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool : MonoBehaviour
{
    // Queues of pooled objects, keyed by object name
    private static Dictionary<string, Queue<GameObject>> pools;

    public List<GameObject> PrequeuedObjects = new List<GameObject>();
    void Awake()
    {
        // Awake replaces any dictionary built lazily by earlier static calls, dropping objects
        // queued before it.
        pools = new Dictionary<string, Queue<GameObject>>();
        foreach (var item in PrequeuedObjects)
        {
            PoolNewObject(item);
        }
    }

    void OnDestroy()
    {
        if (pools != null)
        {
            // Clearing the static field stops it holding references to scene objects after this
            // component is destroyed.
            pools.Clear();
            pools = null;
        }
    }

    // Get an object that is already deactivated, or instantiate a new one if it is not in the pool
    private static GameObject GetObject(string objectName, GameObject obj)
    {
        // Each static entry point creates the dictionary if needed, so the pool works even when
        // called before any Awake.
        if (pools == null)
        {
            pools = new Dictionary<string, Queue<GameObject>>();
        }
        if (pools.ContainsKey(objectName))
        {
            if (pools[objectName].Count > 0)
            {
                return pools[objectName].Dequeue();
            }
            GameObject temp = Object.Instantiate<GameObject>(obj);
            // Renaming drops Unity's "(Clone)" suffix, which would otherwise key a different queue
            // on return.
            temp.name = objectName;
            return temp;
        }

        //its new so create an new queue for it
        pools.Add(objectName, new Queue<GameObject>());
        GameObject temp2 = Object.Instantiate<GameObject>(obj);
        temp2.name = objectName;
        return temp2;
    }

    public static GameObject SpawnGameObject(GameObject gameObject)
    {
        GameObject temp = GetObject(gameObject.name, gameObject);
        // A dequeued object may have been destroyed while pooled, and Unity's == then reports
        // null. The retry dequeues the next one or instantiates a new copy.
        if (temp == null)
        {
            return SpawnGameObject(gameObject);
        }
        temp.SetActive(true);
        return temp;
    }

    public static T SpawnGameObject<T>(GameObject gameObject)
    {
        GameObject temp = GetObject(gameObject.name, gameObject);
        if (temp == null)
        {
            return SpawnGameObject(gameObject).GetComponent<T>();
        }
        temp.SetActive(true);
        return temp.GetComponent<T>();
    }

    public static T SpawnGameObject<T>(GameObject gameObject, Vector3 position)
    {
        GameObject temp = GetObject(gameObject.name, gameObject);
        if (temp == null)
        {
            return SpawnGameObject(gameObject, position).GetComponent<T>();
        }
        temp.transform.position = position;
        temp.SetActive(true);
        return temp.GetComponent<T>();
    }

    public static GameObject SpawnGameObject(GameObject gameObject, Vector3 position)
    {
        GameObject temp = GetObject(gameObject.name, gameObject);
        if (temp == null)
        {
            return SpawnGameObject(gameObject, position);
        }
        // Position is set before SetActive so that OnEnable and physics see the new spot rather
        // than the position from the last use.
        temp.transform.position = position;
        temp.SetActive(true);
        return temp;
    }

    // Call RemoveObject rather than Destroy to return it to the object pool
    public static void RemoveObject(GameObject gameObject)
    {
        if (pools == null)
        {
            pools = new Dictionary<string, Queue<GameObject>>();
        }
        if (pools.ContainsKey(gameObject.name))
        {
            // The object is deactivated before queuing so pooled objects neither run nor render.
            gameObject.SetActive(false);

            pools[gameObject.name].Enqueue(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public static void PoolNewObject(GameObject obj)
    {
        if (pools == null)
        {
            pools = new Dictionary<string, Queue<GameObject>>();
        }

        GameObject temp = Object.Instantiate<GameObject>(obj);
        temp.SetActive(false);
        temp.name = obj.name;
        if (pools.ContainsKey(temp.name))
        {
            pools[temp.name].Enqueue(temp);
        }
        else
        {
            Queue<GameObject> queue = new Queue<GameObject>();
            queue.Enqueue(temp);
            pools.Add(temp.name, queue);
        }
    }

}

/*
 * Picks a random prefab from spawnables and spawns it through ObjectPool, passing the matching
 * offset when offsets has one entry per spawnable; subclasses can override GetSpawn and the gizmo
 * colour.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomSpawn : MonoBehaviour {

    public List<GameObject> spawnables = new List<GameObject>();

    public List<Vector2> offsets = new List<Vector2>();

    /// <summary>
    /// Spawns one of the objects depending on the chance.
    /// </summary>
    public virtual GameObject SpawnObject() {
        GameObject obj = null;
        if (spawnables.Count > 0) {
            int num = GetSpawn();
            // A result of -1 lets an overriding GetSpawn skip spawning; the base version never
            // returns it.
            if (num == -1) {
                return null;
            }
            // Offsets are used only when both lists line up one-to-one, so a partly filled offsets
            // list is ignored.
            if (offsets == null || offsets.Count != spawnables.Count) {
                obj = ObjectPool.SpawnGameObject(spawnables[num]);
            }
            else {
                obj = ObjectPool.SpawnGameObject(spawnables[num], offsets[num]);
            }
        }
        else {
            Debug.LogWarning("No objects were found!");
        }
        return obj;
    }

    public virtual int GetSpawn() {
        // Integer Random.Range excludes the upper bound, so with 3 spawnables this returns 0, 1 or
        // 2.
        return Random.Range(0, spawnables.Count);
    }

    public void UnloadGAFObjects() {
        foreach (GameObject obj in spawnables) {
            AnimationLayer a = obj.GetComponent<AnimationLayer>();
            if (a) {
                a.OnDestroy();
            }
        }
    }

    public virtual Color GetGizmoColor() {
        return Color.gray;
    }

    private void OnDrawGizmos() {
        Gizmos.color = GetGizmoColor();
        Gizmos.DrawWireSphere(transform.position, 75);
    }
}

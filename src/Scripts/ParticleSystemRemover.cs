/*
 * Once the particle system on this object has stopped, the object is just deactivated when
 * dontDestroy is set. Otherwise it is passed to ObjectPool.RemoveObject, which requeues it or
 * destroys it by name.
 */
using UnityEngine;

public class ParticleSystemRemover : MonoBehaviour
{
    private ParticleSystem system;
    [SerializeField]
    bool dontDestroy;
    // Use this for initialization
    void Start()
    {
        system = GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        if (system != null)
        {
            if (system.isStopped)
            {
                if (dontDestroy)
                {
                    gameObject.SetActive(false);
                }
                else
                {
                    ObjectPool.RemoveObject(gameObject);
                }
            }
        }
    }
     
}

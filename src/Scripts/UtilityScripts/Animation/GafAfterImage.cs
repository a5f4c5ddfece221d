/*
 * Leaves fading snapshots behind a moving animated object. While spawning is on and fewer than
 * maxAfterImages exist, Update drops a frozen copy of the current animation frame every
 * timeBetweenImages of game time. HandleAfterImage fades each copy out and returns it to the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GafAfterImage : MonoBehaviour {

    private List<GameObject> afterImages = new List<GameObject>();
    public int maxAfterImages;
    public float timeBetweenImages;
    [SerializeField]
    private AbstractGameManager gameManager;
    [SerializeField]
    private GameObject afterImagePrefab;
    [SerializeField]
    private Transform rotationParent;
    [SerializeField]
    private float fadeoutSpeed;
    private float timer;
    [SerializeField]
    private float imageSpeed;
    private Vector3 lastPosition;
    [SerializeField]
    private bool spawningAfterImages;

    private AnimationLayer animation;

    public void StartSpawning()
    {
        spawningAfterImages = true;
    }

    public void StopSpawning()
    {
        spawningAfterImages = false;
    }

    // Use this for initialization
    void Start () {
        if(gameManager == null)
        {
            gameManager = FindObjectOfType<AbstractGameManager>();
        }
        lastPosition = transform.position;
        animation = GetComponentInParent<AnimationLayer>();
        if(animation == null)
        {
            animation = GetComponent<AnimationLayer>();
        }
	}
	
	// Update is called once per frame
	void Update () {
		if(spawningAfterImages && afterImages.Count < maxAfterImages)
        {
            timer += gameManager.deltaTime;
            // No image spawns while the object stands still; the timer keeps running, so one
            // appears on the first frame it moves again.
            if(timer >= timeBetweenImages && transform.position != lastPosition)
            {
                // A frame of int.MaxValue is skipped without resetting the timer, so the next
                // frame tries again.
                if(animation.GetCurrentFrame() == int.MaxValue)
                {
                    return;
                }
                timer = 0;
                var image = ObjectPool.SpawnGameObject(afterImagePrefab, animation.GetBakedMovieClip().transform.parent.position);
                afterImages.Add(image);
                var layer = image.GetComponent<AnimationLayer>();
                if(layer != null)
                {
                    layer.UseStill(animation.GetCurrentFrame() - 1);
                }
                StartCoroutine(HandleAfterImage(image));   
            }
        }

        // Updated every frame, so movement is measured over a single frame.
        lastPosition = transform.position;
	}

    private IEnumerator HandleAfterImage(GameObject image)
    {
        Color color = Color.white;
        var mats = image.GetComponentInChildren<MeshRenderer>().materials;

        while(color.a > 0)
        {
            if(rotationParent != null)
            {
                // Copies rotationParent's scale each frame so the image follows its flip.
                image.transform.localScale = rotationParent.localScale;
            }

            // Alpha drops by deltaTime / fadeoutSpeed, so each image lasts fadeoutSpeed seconds of
            // gameManager time, e.g. 0.5 s when it is 0.5.
            color = new Color(color.r, color.g, color.b, color.a - ((1.0f / fadeoutSpeed) * gameManager.deltaTime));

            foreach(var mat in mats)
            {
                mat.color = color;
            }

            yield return null;
        }

        afterImages.Remove(image);
        ObjectPool.RemoveObject(image);
    }
}

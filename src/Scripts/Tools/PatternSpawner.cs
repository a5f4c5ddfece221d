/*
 * Spawns layouts of objects described as JSON patterns. spawnPatterns, spawnPatternsNames and
 * spawnPatternDelay are parallel lists sharing one index, and AddPatterns and RemovePatterns keep
 * them aligned. A pattern becomes eligible once timeSinceGameStart reaches its delay. SpawnPattern
 * parses the chosen JSON and fires OnPatternChange. It then places a pooled copy of each listed
 * prefab, matched by name, at its offset position and passes it to the SpawnObject hook for
 * subclasses. An optional forcePattern list restricts which indices are actually spawned.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PatternSpawner : MonoBehaviour {
    public List<string> spawnPatternsNames = new List<string>();
    [HideInInspector]
    public List<string> spawnPatterns = new List<string>();
    public List<float> spawnPatternDelay = new List<float>();
    public List<GameObject> spawnPatternGameObjects = new List<GameObject>();

    public float timeSinceGameStart;

    /// <summary>
    /// If this is filled, the pattern spawner will only spawn patterns in this list.
    /// </summary>
    public List<int> forcePattern = new List<int>();

    bool hasRemovedEasyPatterns = false;

    public System.Action OnPatternChange;

    protected string currentPattern;

    protected GameObject lastSpawn;

    private Vector2 positionOffset = new Vector2(0, 0);

    private AbstractGameManager gameManager;

    protected virtual void Awake () {
        // Set to null at Awake, so forcing applies only if a list is assigned after this point.
        forcePattern = null;
    }

    protected virtual void Start() {
        gameManager = FindObjectOfType<AbstractGameManager>();
    }

    // Update is called once per frame
    protected virtual void Update () {
        timeSinceGameStart += gameManager.deltaTime;
    }

    protected void CheckForEarlyPatternRemoval() {
        // Runs once: after 60 seconds, every pattern with zero delay is removed. Walking backwards
        // keeps the unvisited indices valid; delays [0, 5, 0] remove index 2, then index 0,
        // leaving [5].
        if (!hasRemovedEasyPatterns && timeSinceGameStart > 60) {
            hasRemovedEasyPatterns = true;
            for (int i = spawnPatternsNames.Count - 1; i >= 0; i--) {
                if (spawnPatternDelay[i] == 0) {
                    RemovePatterns(i);
                }
            }
        }
    }

    protected void SetPositionOffset(Vector2 offset) {
        positionOffset = offset;
    }

    // Spawns a random pattern whose delay is over
    protected void SpawnRandomPattern() {
        // Returns when no pattern is eligible yet, since the retry loop below would otherwise
        // never end.
        if (spawnPatternDelay.All(d => d > timeSinceGameStart)) return;
        int patternNum = Random.Range(0, spawnPatterns.Count);
        while (spawnPatternDelay[patternNum] > timeSinceGameStart) {
            patternNum = Random.Range(0, spawnPatterns.Count);
        }
        SpawnPattern(patternNum);
    }

    /// <summary>
    /// Spawns a pattern by the name given.
    /// </summary>
    /// <param name="patternName">Pattern name.</param>
    protected void SpawnPattern(string patternName) {
        int index = spawnPatternsNames.IndexOf(patternName);
        // An unknown name is ignored silently, and the first pattern with that name is used.
        if (index != -1) {
            SpawnPattern(index);
        }
    }

    private int lastPattern;

    public void SpawnLastPattern() {
        SpawnPattern(lastPattern);
    }

    // Spawns the patternNum given.
    protected void SpawnPattern(int patternNum, bool ignoreDelay = false) {
        if (patternNum >= spawnPatterns.Count) {
            Debug.LogError("Tried to spawn pattern number " + patternNum + 
                ", but there is no such pattern!");
            return;
        }
        else if (spawnPatternDelay[patternNum] > timeSinceGameStart && !ignoreDelay) {
            Debug.LogError("Selected spawn pattern " + patternNum + " is still delayed");
            return;
        }

        // The delay check above runs before this substitution, so a randomly chosen forced pattern
        // is spawned even if it is still delayed. An empty forced list makes forcePattern[0]
        // throw. Like a forced index past the end of spawnPatterns, that falls back to pattern 0.
        if (forcePattern != null) {
            if (forcePattern.Contains(patternNum)) {
                currentPattern = spawnPatterns[patternNum];
            }
            else {
                try {
                    patternNum = forcePattern[Random.Range(0, forcePattern.Count)];
                    currentPattern = spawnPatterns[patternNum];
                }
                catch (System.ArgumentOutOfRangeException) {
                    Debug.LogError("Tried to force a pattern that seem to have been deleted!" +
                        " Spawning pattern 0 instead and reseting forced patterns.");
                    currentPattern = spawnPatterns[0];
                    patternNum = 0;
                }
            }
        }

        Debug.Log("[Pattern Spawner] Spawning pattern " + patternNum + " ("
            + spawnPatternsNames[patternNum] + ")");

        currentPattern = spawnPatterns[patternNum];
        lastPattern = patternNum;

        Pattern pat = JsonUtility.FromJson<Pattern>(currentPattern);

        if (OnPatternChange != null) {
            OnPatternChange();
        }

        foreach (PatternObject obj in pat.objectList) {
            if (spawnPatternGameObjects.Any(o => o.name == obj.name)) {
                GameObject newObj = ObjectPool.SpawnGameObject(spawnPatternGameObjects.First(o => o.name == obj.name));
                // A zero in either scale component keeps the prefab's own scale.
                if (obj.scaleX != 0 && obj.scaleY != 0) {
                    newObj.transform.localScale = new Vector2(obj.scaleX, obj.scaleY);
                }

                // A RandomSpawn placeholder picks the real object, and the placeholder goes
                // straight back to the pool. The pattern offset is added to the real object's own
                // position instead of replacing it. A null result skips the entry.
                if (newObj.GetComponent<RandomSpawn>()) {
                    GameObject realPatternObject = newObj.GetComponent<RandomSpawn>().SpawnObject();
                    ObjectPool.RemoveObject(newObj);
                    if (realPatternObject == null) {
                        continue;
                    }

                    // Offset to fix not being fixed to the middle of the pattern
                    newObj = realPatternObject;
                    newObj.transform.position += new Vector3(obj.x + positionOffset.x, obj.y + positionOffset.y, 0);
                }
                else {
                    newObj.transform.position = new Vector3(obj.x + positionOffset.x, obj.y + positionOffset.y);
                }

                // Pattern rotation is in degrees around the z axis.
                newObj.transform.rotation = Quaternion.Euler(0f, 0f, obj.rotation);

                if(newObj.GetComponent<LaserLightPanic.EnemyEntity>() != null) {
                    newObj.GetComponent<LaserLightPanic.EnemyEntity>().endPosition = new Vector2(obj.laserLightEndPositionX, obj.laserLightEndPositionY);
                }

                lastSpawn = newObj;
                SpawnObject(lastSpawn);
            } else {
                Debug.LogWarning("Could not spawn object " + obj.name + " , in pattern number "
                    + patternNum);
            }
        }
    }

    public void AddPatterns(List<string> patterns, List<string> names,
        List<float> delays) {
        spawnPatterns.AddRange(patterns);
        spawnPatternsNames.AddRange(names);
        spawnPatternDelay.AddRange(delays);
    }

    public void RemovePatterns(int index) {
        spawnPatterns.RemoveAt(index);
        spawnPatternsNames.RemoveAt(index);
        spawnPatternDelay.RemoveAt(index);
        if (forcePattern != null) {
            // Keeps forced indices aligned after a removal. With forcePattern [1, 3], removing
            // index 1 drops the 1 and shifts the 3 to 2, and i-- revisits the slot the removed
            // entry vacated.
            for (int i = 0; i < forcePattern.Count; i++)
            {
                if (forcePattern[i] > index) {
                    forcePattern[i]--;
                }
                else if (forcePattern[i] == index) {
                    forcePattern.RemoveAt(i);
                    i--;
                }
            }
        }
    }

    public void AddPatterns(string pattern, string name, float delay) {
        spawnPatterns.Add(pattern);
        spawnPatternsNames.Add(name);
        spawnPatternDelay.Add(delay);
    }

    protected void SpawnContinuously() {
        
    }

    protected virtual void SpawnObject(GameObject obj) {
        
    }

    protected virtual void OnDestroy() {
        // Releases what the prefab list holds: RandomSpawn objects unload their GAF objects, each
        // AnimationLayer is torn down, and then the list is emptied.
        foreach (GameObject o in spawnPatternGameObjects) {
            if (o.GetComponent<RandomSpawn>()) {
                o.GetComponent<RandomSpawn>().UnloadGAFObjects();
            }
            AnimationLayer a = o.GetComponent<AnimationLayer>();
            if (a) {
                a.OnDestroy();
            }
        }
        spawnPatternGameObjects.Clear();
    }
}

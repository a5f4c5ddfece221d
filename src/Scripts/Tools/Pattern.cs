using System;
using System.Collections.Generic;

// A spawn pattern, stored as JSON in PatternSpawner.spawnPatterns and read with JsonUtility.
[Serializable]
public class Pattern {
    public List<PatternObject> objectList = new List<PatternObject>();
}

// One object of a pattern: the prefab's name, its position relative to the pattern, scale (0 = keep the
// prefab's), rotation in degrees, and where a LaserLightPanic enemy flies to.
[Serializable]
public class PatternObject {
    public string name;
    public float x;
    public float y;
    public float scaleX;
    public float scaleY;
    public float rotation;
    public float laserLightEndPositionX;
    public float laserLightEndPositionY;
}

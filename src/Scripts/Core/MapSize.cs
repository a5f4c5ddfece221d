using UnityEngine;

// The play area of a game in world units.
public struct MapSize {
    public Vector2 min;
    public Vector2 max;
    public bool isSet;

    public MapSize(Vector2 min, Vector2 max) {
        this.min = min;
        this.max = max;
        this.isSet = true;
    }

    public Vector2 GetSize() {
        return max - min;
    }

    // True when pos lies within the map grown by margin on every side
    public bool IsInsideMap(Vector3 pos, float margin) {
        return pos.x >= min.x - margin && pos.x <= max.x + margin
            && pos.y >= min.y - margin && pos.y <= max.y + margin;
    }
}

using System;
using UnityEngine;

// One costume of a player (PlayerCostume): the object holding its GAF clip, the animation prefix
// (the object's name unless an alternative is given), its material and an extra asset (e.g. a leg).
[Serializable]
public class CostumeData {
    public GameObject costumeObject;
    public bool useAlternativePrefix;
    /// <summary>
    /// Starts as string.Empty rather than null.
    /// </summary>
    public string alternativePrefix = string.Empty;
    public Material material;
    public GameObject extraAsset;
}

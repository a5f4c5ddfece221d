/*
 * Holds prefab references for normal, angled and glue wall pieces with their end and transition
 * variants.
 */
using UnityEngine;

public class WallHelper : MonoBehaviour
{
    public GameObject normalWall;
    public GameObject normalWallEnd;
    public GameObject angledWall;
    public GameObject angledWallReverse;
    public GameObject glueWall;
    public GameObject glueWallEnd;
    public GameObject glueWallTransition;
}

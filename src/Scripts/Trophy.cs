/*
 * Defines a serializable trophy record and turns a map from strings to trophy arrays into parallel
 * key and value lists, one TrophyArray per array, so the map can pass through Unity serialization;
 * ToDictionary rebuilds the map by index.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class Trophy
{
    public string name;
    public string description;
    public int price;
    public bool bought;
    public bool equipped;
    public bool equippable;

    public Trophy()
    {
        name = "New Trophy";
        description = "No description";
        price = 0;
        bought = false;
        equipped = false;
        equippable = true;
    }

    public bool IsPurchased()
    {
        return bought;
    }

    public void Purchase()
    {
        bought = true;
    }
}

[System.Serializable]
class TrophyStorage
{
    public List<string> keys;
    public List<TrophyArray> values;

    public TrophyStorage(Dictionary<string, Trophy[]> dictionary)
    {
        keys = dictionary.Keys.ToList();
        values = new List<TrophyArray>();
        foreach (var value in dictionary.Values.ToArray())
        {
            values.Add(new TrophyArray(value));
        }
    }

    public Dictionary<string,Trophy[]> ToDictionary()
    {
        Dictionary<string, Trophy[]> dictionary = new Dictionary<string, Trophy[]>();

        for (int i = 0; i < keys.Count; i++)
        {
            // Pairs keys[i] with values[i], so both lists must keep the same order and length; a
            // duplicate key keeps its last array.
            dictionary[keys[i]] = values[i].trophies;
        }

        return dictionary;
    }
}

[System.Serializable]
class TrophyArray
{
    public Trophy[] trophies;

    public TrophyArray(Trophy[] array)
    {
        trophies = array;
    }
}

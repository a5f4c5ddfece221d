/*
 * Static store of trophy lists keyed by game name. The lists come from the saved "TrophyStorage"
 * object through ProgressTracker or, when nothing usable is saved, from a built-in JSON default.
 * Every accessor loads lazily while the dictionary is null, so calling Init first is optional.
 * Purchases change the Trophy objects in place and are persisted by SaveTrophies, which writes the
 * whole dictionary back under the same key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class TrophyController
{
    /// <summary>
    /// Parses the built-in JSON on every call, so each call yields fresh Trophy objects with
    /// nothing bought. It replaces gameTrophies as well as returning it.
    /// </summary>
    public static Dictionary<string, Trophy[]> LoadDefaultTrophies()
    {
        TrophyStorage storage = JsonUtility.FromJson<TrophyStorage>(JSONString);
        gameTrophies = storage.ToDictionary();
        return gameTrophies;
    }

    /// <summary>
    /// A keys array of nine game names and a values array of nine trophy lists, which
    /// TrophyStorage.ToDictionary turns into the dictionary. Every default list has five trophies
    /// priced 100, 500, 1000, 2000 and 3000, none bought or equipped.
    /// </summary>
    private static string JSONString =
        "{ \"keys\": [ \"ClusterBuster\", \"MeepMorpMaster\", \"GauntletSmash\", \"BugHunt\", \"SkySwimmer\", \"LaserLightPanic\", \"LionBeachRacer\", \"KindergartenClimber\", \"SwordTraining\" ], " +

        "\"values\": [ { \"trophies\": [ { \"name\": \"Roadie Steven\", \"description\": \"Adds a screen-clearing powerup to the game\", \"price\": 100, \"bought\": false, \"equipped\": false, \"equippable\": false }, { \"name\": \"Archimicarus Steven \", \"description\": \"Permanently adds one extra heart \", \"price\": 500, \"bought\": false, \"equipped\": false, \"equippable\": false }, { \"name\": \"Cat Finger Steven\", \"description\": \"Adds a time slowdown powerup to the game\", \"price\": 1000, \"bought\": false, \"equipped\": false, \"equippable\": false }, { \"name\": \"Steven's Drill\", \"description\": \"Make your Drill look like Steven!\", \"price\": 2000, \"bought\": false, \"equipped\": false, \"equippable\": true }, { \"name\": \"Peridot's Drill \", \"description\": \"Make your Drill look like Peridot!\", \"price\": 3000, \"bought\": false, \"equipped\": false, \"equippable\": true } ] }," +

        "{ \"trophies\": [ { \"name\": \"Angry Peridot\", \"description\": \"Adds a junk-zapping powerup to the game\", \"price\": 100, \"bought\": false, \"equipped\": false, \"equippable\": false }, { \"name\": \"Pumpkin\", \"description\": \"Unlocks junk magnet\", \"price\": 500, \"bought\": false, \"equipped\": false, \"equippable\": false }, { \"name\": \"Lapis Lazuli\", \"description\": \"Blocks all bad items for a short time\", \"price\": 1000, \"bought\": false, \"equipped\": false, \"equippable\": false }, { \"name\": \"Beta Peridot\", \"description\": \"Unlocks Peridot's awesome bowtie!\", \"price\": 2000, \"bought\": false, \"equipped\": false, \"equippable\": true }, { \"name\": \"Squaridot\", \"description\": \"Unlocks Squaridot skin. Who's this exciting new Gem?\", \"price\": 3000, \"bought\": false, \"equipped\": false, \"equippable\": true } ] }," +

        "{ \"trophies\": [ { \"name\": \"Brass Knuckle Garnet\", \"description\": \"Garnet's costume gets an upgrade!\", \"price\": 100, \"bought\": false, \"equipped\": false, \"equippable\": true }, { \"name\": \"Meat Beat Garnet\", \"description\": \"Uses Meat Beat Controllers for larger hit area during combos\", \"price\": 500, \"bought\": false, \"equipped\": false, \"equippable\": true }, { \"name\": \"Sardonyx Fusion\", \"description\": \"Hammer smashes 2x enemies in 1 hit + Larger hit area for combos\", \"price\": 1000, \"bought\": false, \"equipped\": false, \"equippable\": true }, { \"name\": \"The Answer Garnet\", \"description\": \"Unlocks Garnet's first Fusion!\", \"price\": 2000, \"bought\": false, \"equipped\": false, \"equippable\": true }, { \"name\": \"1800s Garnet\", \"description\": \"Unlocks Garnet's Colonial outfit\", \"price\": 3000, \"bought\": false, \"equipped\": false, \"equippable\": true } ] }," +

        "{ \"trophies\": [ { \"name\": \"Garbanzo\", \"description\": \"Unlocks temporary invincibility powerup\", \"price\": 100, \"bought\": false, \"equipped\": false, \"equippable\": false }, { \"name\": \"Pinto\", \"description\": \"Flower powerup lures bugs together to make them easier to grab\", \"price\": 500, \"bought\": false, \"equipped\": false, \"equippable\": false }, { \"name\": \"Squash\", \"description\": \"Bugs slow down for a short burst + Extra time\", \"price\": 1000, \"bought\": false, \"equipped\": false, \"equippable\": false }, { \"name\": \"Soup \", \"description\": \"Add some bling to your game with the Golden Net!\", \"price\": 2000, \"bought\": false, \"equipped\": false, \"equippable\": true }, { \"name\": \"Onion\", \"description\": \"Unlocks Onion with an impressive headress\", \"price\": 3000, \"bought\": false, \"equipped\": false, \"equippable\": true } ] }," +

        "{ \"trophies\": [ { \"name\": \"Mirror Gem\", \"description\": \"Permanently adds one extra heart \", \"price\": 100, \"bought\": false, \"equipped\": false, \"equippable\": false }, { \"name\": \"Malachite\", \"description\": \"Adds a screen-clearing powerup to the game\", \"price\": 500, \"bought\": false, \"equipped\": false, \"equippable\": false }, { \"name\": \"Hydrokinesis Lapis\", \"description\": \"Gigantic water hand protects player for 6 seconds\", \"price\": 1000, \"bought\": false, \"equipped\": false, \"equippable\": false }, { \"name\": \"Bob\", \"description\": \"Unlocks Lapis is in her baseball uniform!\", \"price\": 2000, \"bought\": false, \"equipped\": false, \"equippable\": true }, { \"name\": \"Water Clone Lapis\", \"description\": \"Unlocks Water Lapis!\", \"price\": 3000, \"bought\": false, \"equipped\": false, \"equippable\": true } ] }," +

        "{ \"trophies\": [ { \"name\": \"Rose's Tears\", \"description\": \"Permanently adds one extra heart \", \"price\": 100, \"bought\": false, \"equipped\": false, \"equippable\": false }, { \"name\": \"Bismuth\", \"description\": \"Adds spread shot powerup to the game.\", \"price\": 500, \"bought\": false, \"equipped\": false, \"equippable\": false }, { \"name\": \"1800s Rose\", \"description\": \"Shields you from enemy attacks for a short time.\", \"price\": 1000, \"bought\": false, \"equipped\": false, \"equippable\": false }, { \"name\": \"Stevonnie\", \"description\": \"Make your cannon look like Stevonnie\", \"price\": 2000, \"bought\": false, \"equipped\": false, \"equippable\": true }, { \"name\": \"Armor of the Fallen \", \"description\": \"Dress your cannon in ancient Gem armor\", \"price\": 3000, \"bought\": false, \"equipped\": false, \"equippable\": true } ] }," +

        "{ \"trophies\": [ { \"name\": \"Lion-In-A-Box\", \"description\": \"Start the game with a Mega Roar Dash\", \"price\": 100, \"bought\": false, \"equipped\": false, \"equippable\": false }, { \"name\": \"Rose's Redemption\", \"description\": \"Unlocks Steven's bubble shield for Steven to take 1 extra hit \", \"price\": 500, \"bought\": false, \"equipped\": false, \"equippable\": false }, { \"name\": \"Sleeping Lion\", \"description\": \"Continue your game after you fall off a platform or lose your last heart\", \"price\": 1000, \"bought\": false, \"equipped\": false, \"equippable\": false }, { \"name\": \"Human Zoo Steven\", \"description\": \"Unlocks Steven's Human Zoo costume\", \"price\": 2000, \"bought\": false, \"equipped\": false, \"equippable\": true }, { \"name\": \"Island Adventure Steven\", \"description\": \"Unlocks Steven's Island Adventure costume \", \"price\": 3000, \"bought\": false, \"equipped\": false, \"equippable\": true } ] }," +

        "{ \"trophies\": [ { \"name\": \"Tiger Millionaire\", \"description\": \"2x boost length for collecting stars \", \"price\": 100, \"bought\": false, \"equipped\": false, \"equippable\": false }, { \"name\": \"1800s Amethyst\", \"description\": \"Amethyst is invincible for her first enemy impact\", \"price\": 500, \"bought\": false, \"equipped\": false, \"equippable\": false }, { \"name\": \"Kid Amethyst\", \"description\": \"One bounce back if you fall or hit an enemy\", \"price\": 1000, \"bought\": false, \"equipped\": false, \"equippable\": false }, { \"name\": \"Smoky Quartz\", \"description\": \"Unlocks the Fusion!\", \"price\": 2000, \"bought\": false, \"equipped\": false, \"equippable\": true }, { \"name\": \"Purple Puma\", \"description\": \"Unlocks Purple Puma. Time to get wrasslin'!\", \"price\": 3000, \"bought\": false, \"equipped\": false, \"equippable\": true } ] }," +

        "{ \"trophies\": [ { \"name\": \"Overalls Connie\", \"description\": \"Adds 25% health back after you lose 50% health. \", \"price\": 100, \"bought\": false, \"equipped\": false, \"equippable\": true }, { \"name\": \"Ultimate Connie\", \"description\": \"Extra drawing time added during attack\", \"price\": 500, \"bought\": false, \"equipped\": false, \"equippable\": true }, { \"name\": \"Stevonnie\", \"description\": \"Takes 25% less damage and does 25% more damage to Holo-Pearl\", \"price\": 1000, \"bought\": false, \"equipped\": false, \"equippable\": true }, { \"name\": \"Gem Hunt Connie\", \"description\": \"Unlocks Connie's Great North outfit\", \"price\": 2000, \"bought\": false, \"equipped\": false, \"equippable\": true }, { \"name\": \"Classic Connie\", \"description\": \"Unlocks Connie's classic look. Throwback!\", \"price\": 3000, \"bought\": false, \"equipped\": false, \"equippable\": true } ] } ] }";

    /// <summary>
    /// Null until the first load; every public accessor checks for this and loads first.
    /// </summary>
    private static Dictionary<string, Trophy[]> gameTrophies;

    public static void Init()
    {
        LoadTrophies();
    }

    /// <summary>
    /// Falls back to the defaults both when the load reports failure and when it succeeds but
    /// yields null.
    /// </summary>
    private static void LoadTrophies()
    {

        TrophyStorage storage;

        if (ProgressTracker.LoadObject<TrophyStorage>("TrophyStorage", out storage))
        {
            if (storage != null)
            {
                gameTrophies = storage.ToDictionary();
            }
            else
            {
                gameTrophies = LoadDefaultTrophies();
            }
        }
        else
        {
            gameTrophies = LoadDefaultTrophies();
        }
      
    }

    /// <summary>
    /// The index is not range-checked; it must lie from 0 to the list length minus one (0 to 4 for
    /// the defaults). An unknown game logs an error and returns null.
    /// </summary>
    public static Trophy GetTrophy(string gameName, int index)
    {
        if (gameTrophies == null)
        {
            LoadTrophies();
        }

        if (gameTrophies.ContainsKey(gameName))
            return gameTrophies[gameName][index];

        Debug.LogError("No trophies found for game " + gameName);
        return null;
    }

    /// <summary>
    /// An unknown game gives an empty array. On a NullReferenceException the method calls itself
    /// once with attempts 1, which reloads only if the dictionary is still null. For example,
    /// attempts 0 throws, the retry with 1 throws again, and the result is an empty array.
    /// </summary>
    public static Trophy[] GetAllTrophiesInGame(string gameName, int attempts = 0)
    {
        if (gameTrophies == null)
        {
            LoadTrophies();
        }

        try
        {
            if (gameTrophies.ContainsKey(gameName))
                return gameTrophies[gameName];

            return new Trophy[0];
        }
        catch (NullReferenceException)
        {
            if (attempts > 0)
                return new Trophy[0];
            else
                return GetAllTrophiesInGame(gameName, ++attempts);
        }
    }

    /// <summary>
    /// Purchase runs only for a known game and a trophy not yet bought, but the save happens on
    /// every call, even when nothing changed. The index must be in range, as in GetTrophy.
    /// </summary>
    public static void BuyTrophy(string game, int index)
    {
        if (gameTrophies == null)
        {
            LoadTrophies();
        }

        if (gameTrophies.ContainsKey(game) && gameTrophies[game][index] != null && !gameTrophies[game][index].IsPurchased())
            gameTrophies[game][index].Purchase();

        SaveTrophies();
    }

    /// <summary>
    /// Purchases every trophy in every game without checking whether it is already bought, then
    /// saves once at the end.
    /// </summary>
    public static void UnlockAllTrophies()
    {
        string[] games = GetGames();

        foreach (string game in games)
        {
            Trophy[] trophies = GetAllTrophiesInGame(game);
            for (int i = 0; i < trophies.Length; i++)
            {
                trophies[i].Purchase();
            }
        }

        SaveTrophies();
    }

    /// <summary>
    /// Wraps the whole dictionary in a new TrophyStorage. A failed save is only logged, and the
    /// in-memory state stays as it is.
    /// </summary>
    public static void SaveTrophies()
    {
        Debug.Log("Saving trophies");
        if (!ProgressTracker.SaveObject("TrophyStorage", new TrophyStorage(gameTrophies)))
        {
            Debug.LogError("Failed to save trophy progress");
        }
    }

    /// <summary>
    /// Replaces the in-memory lists with fresh default objects and overwrites the save. Trophy
    /// references that callers already hold still point to the old objects.
    /// </summary>
    public static void ResetTrophies()
    {
        LoadDefaultTrophies();
        SaveTrophies();
    }

    public static string[] GetGames()
    {
        if (gameTrophies == null)
        {
            LoadTrophies();
        }

        // Returned in the dictionary's key order.
        return gameTrophies.Keys.ToArray();
    }
}

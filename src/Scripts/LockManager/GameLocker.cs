/*
 * Tracks which minigames are available and sells the rest for tickets. The Lockers name list is
 * loaded from and saved to ProgressTracker under "Game Locking" and starts with three default
 * names. The indexer reports true for names in that list, and BuyGame adds a name, saves and loads
 * that game's scene. ShowBuyPopup chains a price popup, a confirmation popup and the purchase.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

[System.Serializable]
public class Lockers
{
    [SerializeField]
    private List<string> locks;

    /// <summary>
    /// A fresh Lockers holds the three default names and is used when nothing is saved and by
    /// ResetUnlocks.
    /// </summary>
    public Lockers()
    {
        locks = new List<string>();
        locks.Add("LionBeachRacer");
        locks.Add("BugHunt");
        locks.Add("MeepMorpMaster");
       
    }

    public List<string> GetLocks()
    {
        return locks;
    }

    
}

public class GameLocker : MonoBehaviour
{
    public static GameLocker instance;

    private Lockers games;
    private bool temporaryDisable;
    private static System.Action fn;

    /// <summary>
    /// While temporaryDisable is set every name reads as true; otherwise the match is an exact,
    /// case-sensitive string comparison.
    /// </summary>
    public bool this[string key]
    {
        get
        {
            if(temporaryDisable)
            {
                return true;
            }
            return games.GetLocks().Contains(key);
        }
    }

    public AudioClip purchaseClip;

    public GameObject popupPrefab;

    public GameObject unlockPopupPrefab;


    private void LoadProgress()
    {
        if (!ProgressTracker.LoadObject("Game Locking", out games))
        {
            games = new Lockers();
        }
    }

    /// <summary>
    /// The first instance persists across scenes; any later one destroys its object.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this);
        }
        else if (instance != null)
        {
            Destroy(gameObject);
        }
        
        LoadProgress();
    }

    public void SetTemporaryDisable(bool newValue)
    {
        temporaryDisable = newValue;
    }

    public void BuyGame(string gameName)
    {
        // Buying a name already in the list adds it again; Contains still reports it as present.
        games.GetLocks().Add(gameName);

        SoundManager.PlaySFXSound(purchaseClip);

        if (!ProgressTracker.SaveObject("Game Locking", games))
        {
            Debug.Log("Failed to save game locking");
        }


        Singleton<SceneManagerCustom>.instance.ChangeScene(gameName);
    }

    public void ResetUnlocks()
    {
        games = new Lockers();
        ProgressTracker.SaveObject("Game Locking", games);
    }

    public void UnlockAll()
    {
        // Changes only the in-memory list; nothing is saved here.
        games.GetLocks().Add("GauntletSmash");
        games.GetLocks().Add("ClusterBuster");
        games.GetLocks().Add("SwordTraining");
        games.GetLocks().Add("LaserLightPanic");
        games.GetLocks().Add("SkySwimmer");
        games.GetLocks().Add("KindergartenClimber");
    }

    public int GetGamePrice(string gameName)
    {
        switch (gameName)
        {
            case "GauntletSmash":
                return 1000;
            case "ClusterBuster":
                return 1000;
            case "SwordTraining":
                return 1000;
            case "LaserLightPanic":
                return 1000;
            case "SkySwimmer":
                return 1000;
            case "KindergartenClimber":
                return 1000;
        }
        // Names not listed cost 0.
        return 0;
    }

    public void ShowBuyPopup(string name)
    {
        int ticketCost = GetGamePrice(name);
        var popUp = ObjectPool.SpawnGameObject<PopUpUnlockController>(unlockPopupPrefab);
        popUp.SetPrice(ticketCost);
        popUp.ConfigurePopup("Game is locked\nUnlock for", () =>
        {
            // The ticket check runs when the first popup is confirmed, using the price captured
            // when it opened.
            if (TicketKeeper.GetTickets() >= ticketCost)
            {
                //Doing this so that the first popup doesnt close when the second one closes
                popUp.DisableNextClose();
                //Dont want the second popup to have a blank BG
                popUp.DisableBlackBG();

                var popup = ObjectPool.SpawnGameObject<PopupController>(popupPrefab);
                popup.ConfigurePopup("Are you sure?", () =>
                {
                    //BUY
                    TicketKeeper.UseTickets(ticketCost);
                    BuyGame(name);
                    //Update all the game views
                    var views = FindObjectsOfType<GameView>();
                    foreach (var view in views)
                    {
                        view.UpdateTickets();
                    }

                    // After a purchase the first popup is closed; declining instead restores its
                    // dark background and closes it.
                    popUp.Close();
                },
                () =>
                {
                    popUp.EnableBlackBG();
                    popUp.Close();
                });
            }
            else
            {
                var popup = ObjectPool.SpawnGameObject<PopupController>(popupPrefab);
                popup.ConfigurePopup("Not enough tickets!", PopUpButtonType.okButton, () =>
                {
                });
            }

        },() => { });
    }
}

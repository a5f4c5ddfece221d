/*
 * Keeps one persistent toggle that, when on, forces every TutorialController in each newly loaded
 * scene to run.
 */
using UnityEngine;
using UnityEngine.UI;


public class TutorialForcer : MonoBehaviour
{
    public static TutorialForcer instance;
    public Toggle toggler;
    public bool forceTutorials;
    
    private void Awake()
    {
        // A newer copy replaces the existing one and takes over its setting and toggle state, so
        // the object from the latest scene survives.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if(instance != this)
        {
            forceTutorials = instance.forceTutorials;
            toggler.isOn = instance.forceTutorials;
            DestroyImmediate(instance.gameObject);
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

    }

    /// <summary>
    /// Unity calls this after a scene loads. Clearing disable and setting forceActive makes each
    /// tutorial's Check return true.
    /// </summary>
    void OnLevelWasLoaded()
    {
        if (forceTutorials)
        {
            TutorialController[] tutorialControllers = FindObjectsOfType<TutorialController>();
            foreach(TutorialController tutorial in tutorialControllers)
            {
                tutorial.disable = false;
                tutorial.forceActive = true;
            }
        }
    }

    public void OnValueChange()
    {
        forceTutorials = toggler.isOn;

    }


}

/*
 * Base input controller for step-by-step tutorials; the behaviour of each step lives in subclass
 * overrides of Init and DoStep. Check decides whether to run and StartTutorial begins the
 * tutorial. Each NextStep fades out the previous step's UI and fades in the current one. Once the
 * step count reaches totalSteps, the tutorial records completion for the current scene, destroys
 * itself and tells the game manager. While active, Update advances both timers by the manager's
 * deltaTime and calls DoStep every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialController : InputController
{
    public bool disable = true;
    /// <summary>
    /// Starts at -1 so that the first NextStep, from StartTutorial, makes it 0.
    /// </summary>
    protected int currentStep = -1;
    public bool forceActive;
    public int totalSteps;
    public GameObject[] stepUI;
    protected float time;
    protected float timeThisStep;
    protected AbstractGameManager gameManager;
    protected bool active;

    private bool forcePause;

    private void Awake()
    {
        gameManager = FindObjectOfType<AbstractGameManager>();
    }

    public bool Check()
    {
        if (disable)
            return false;

        // Runs unless the flag saved under the current scene name plus "_tutorial" is 1, or always
        // when forceActive is set; disable overrides both. For a scene "Beach", the key is
        // "Beach_tutorial".
        if (ProgressTracker.GetInt(Singleton<SceneManagerCustom>.instance.GetCurrentSceneName() + "_tutorial") != 1 || forceActive)
        {
            active = true;
        }
        else
        {
            active = false;
        }

        return active;
    }

    public void StartTutorial()
    {
        Init();
        NextStep();
    }

    protected GameObject GetStepUI()
    {
        return stepUI[currentStep];
    }

    /// <summary>
    /// The UI change waits one frame inside the coroutine, so DoStep already sees the new step
    /// index before the UI changes.
    /// </summary>
    protected void NextStep()
    {
        currentStep++;
        timeThisStep = 0;
        StartCoroutine(DoNextStepAnimations());
    }

    IEnumerator DoNextStepAnimations()
    {
        yield return null;
        // currentStep above 0 means there is a previous step. Its UI fades to 0 and shrinks to 75%
        // over 0.25 s, then it is deactivated.
        if (stepUI.Length >= currentStep && currentStep > 0)
        {
            if (stepUI[currentStep - 1] != null)
            {
                Vector3 endScale = stepUI[currentStep - 1].transform.localScale * 0.75f;
                LeanTween.alphaCanvas(stepUI[currentStep - 1].GetComponent<CanvasGroup>(), 0f, 0.25f);
                LeanTween.scale(stepUI[currentStep - 1], endScale, 0.25f);
                while (LeanTween.isTweening(stepUI[currentStep - 1]))
                {
                    yield return null;
                }
                stepUI[currentStep - 1].SetActive(false);
            }
        }

        // The new step's UI starts at 75% scale with alpha 0, then grows back to its original
        // scale with an overshoot ease over 0.5 s.
        if (stepUI.Length >= currentStep + 1)
        {
            if (stepUI[currentStep] != null)
            {
                Vector3 startScale = stepUI[currentStep].transform.localScale;
                stepUI[currentStep].transform.localScale *= 0.75f;
                stepUI[currentStep].GetComponent<CanvasGroup>().alpha = 0f;

                stepUI[currentStep].SetActive(true);
                LeanTween.alphaCanvas(stepUI[currentStep].GetComponent<CanvasGroup>(), 1f, 0.5f);
                LeanTween.scale(stepUI[currentStep], startScale, 0.5f).setEaseOutBack();

                while (LeanTween.isTweening(stepUI[currentStep]))
                {
                    yield return null;
                }
            }
        }

        // Checked after the animations finish. With totalSteps 3, steps 0 to 2 are shown, and the
        // fourth NextStep brings currentStep to 3 and ends the tutorial.
        if (currentStep >= totalSteps)
        {
            TutorialOver();
        }
    }

    protected void TutorialOver()
    {
        active = false;
        ProgressTracker.SaveInt(Singleton<SceneManagerCustom>.instance.GetCurrentSceneName() + "_tutorial", 1);
        Destroy(gameObject);
        gameManager.TutorialOver();
    }

    private void Update()
    {
        if (active)
        {
            time += gameManager.deltaTime;
            timeThisStep += gameManager.deltaTime;
            DoStep();
        }
    }

    public bool GetForcedPause()
    {
        return forcePause;
    }

    /// <summary>
    /// Pausing only goes through the game manager's animation pause; the forcePause flag is exposed
    /// through GetForcedPause for other code to read.
    /// </summary>
    public void SetPaused(bool pause)
    {
        forcePause = pause;
        if (pause)
        {
            gameManager.PauseAnimations();
        }
        else
        {
            gameManager.ResumeAnimations(true);
        }
    }

    protected virtual void Init()
    {
    }

    protected virtual void DoStep()
    {
    }
}

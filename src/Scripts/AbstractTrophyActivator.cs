/*
 * Base component that records which of five trophies are switched on and, for the first three, how
 * long it has been since each was last used. Awake finds the scene's game manager and player
 * costume. Update then advances the three timers by the manager's deltaTime, so they only move as
 * fast as the manager's clock does. Subclasses switch the flags on through the protected Activate
 * methods and restart a timer by calling the matching Use method.
 */
using UnityEngine;

public abstract class AbstractTrophyActivator : MonoBehaviour
{
    private AbstractGameManager gameManager;
    protected PlayerCostume playerCostume;

    public bool trophy1Active { get; protected set; }
    public bool trophy2Active { get; protected set; }
    public bool trophy3Active { get; protected set; }
    public bool trophy4Active { get; protected set; }
    public bool trophy5Active { get; protected set; }

    public float timeSinceUseTrophy1 { get; protected set; }
    public float timeSinceUseTrophy2 { get; protected set; }
    public float timeSinceUseTrophy3 { get; protected set; }

    protected virtual void Awake()
    {
        gameManager = FindObjectOfType<AbstractGameManager>();
        playerCostume = FindObjectOfType<PlayerCostume>();
    }

    protected virtual void ActivateTrophy1()
    {
        trophy1Active = true;
    }

    protected virtual void ActivateTrophy2()
    {
        trophy2Active = true;
    }

    protected virtual void ActivateTrophy3()
    {
        trophy3Active = true;
    }

    protected virtual void ActivateTrophy4()
    {
        trophy4Active = true;
    }

    protected virtual void ActivateTrophy5()
    {
        trophy5Active = true;
    }

    public virtual void UseTrophy1()
    {
        timeSinceUseTrophy1 = 0;
    }

    public virtual void UseTrophy2()
    {
        timeSinceUseTrophy2 = 0;
    }

    public virtual void UseTrophy3()
    {
        timeSinceUseTrophy3 = 0;
    }

    void Update()
    {
        // A negative value, which only a subclass can set, keeps that timer frozen. The default of
        // 0 means every timer counts up from the start of the scene.
        if (timeSinceUseTrophy1 >= 0)
            timeSinceUseTrophy1 += gameManager.deltaTime;

        if (timeSinceUseTrophy2 >= 0)
            timeSinceUseTrophy2 += gameManager.deltaTime;

        if (timeSinceUseTrophy3 >= 0)
            timeSinceUseTrophy3 += gameManager.deltaTime;
    }
}

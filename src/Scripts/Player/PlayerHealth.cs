/*
 * Tracks the player's lives, shows them as heart images, and makes the player flash after taking
 * damage. TakeDamage lowers lives and starts an invincibility window and a blink window of the
 * same length. It also plays sounds, notifies listeners, and reports a loss to the game manager
 * once lives reach zero. Update counts both windows down with the game manager's deltaTime and
 * toggles a "_FlashAmount" shader value on every collected material. Materials come from this
 * object's renderers in Start and from SetMaterial.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class PlayerHealth : MonoBehaviour
{
    public List<GameObject> hearts = new List<GameObject>();

    public int maxLives = 3;

    [SerializeField] private AudioClip takeDamageSound;
    [SerializeField] private AudioClip[] takeDamageVoiceOver;

    private int lives;

    [SerializeField] private float maxInvincibilityTime;
    private float invincibilityTime;
    private int invincibilityBlink;

    [SerializeField] private float blinkTimer;
    [SerializeField] private float blinkShiftTimer;

    private AbstractGameManager gameManager;

    public List<Material> materials = new List<Material>();

    [SerializeField] private Sprite healthyHeartSprite;
    [SerializeField] private Sprite deadHeartSprite;

    // Invoked when taking Damage
    public System.EventHandler onTakeDamage;

    public bool IsInvincible() {
        return invincibilityTime > 0;
    }

    void Start()
    {
        lives = maxLives;
        FindMaterials();
        gameManager = FindObjectOfType<AbstractGameManager>();
        if (healthyHeartSprite == null) {
            // When no sprite is assigned, the healthy sprite is copied from the first active
            // heart, so at least one heart must be active at Start.
            healthyHeartSprite = hearts.Where(h => h.activeSelf).First().GetComponent<Image>().sprite;
        }
        ChangeHearts();
    }

    public void SetMaterial(Material mat) {
        materials.Add(mat);
        mat.SetFloat("_FlashAmount", 0);
        mat.SetColor("_FlashColor", new Color(1, 1, 1, 1));
    }

    private void FindMaterials() {
        // A SpriteRenderer on this object takes priority, and child MeshRenderers are searched
        // only when there is none. In either case, only materials whose shader name contains
        // "BlinkWhite" are kept.
        if (GetComponent<SpriteRenderer>()) {
            if (GetComponent<SpriteRenderer>().material.shader.name.Contains("BlinkWhite")) {
                materials.Add(GetComponent<SpriteRenderer>().material);
            }
        } else if (GetComponentInChildren<MeshRenderer>()) {
            MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer r in renderers) {
                foreach (Material m in r.materials) {
                    if (m.shader.name.Contains("BlinkWhite")) {
                        materials.Add(m);
                    }
                }
            }
        }

        foreach (Material m in materials) {
            m.SetFloat("_FlashAmount", 0);
        }
    }

    public void SetInvulnerability(float time) {
        // Keeps the longer of the running window and the requested one: with 0.5 seconds left, a
        // request for 0.3 changes nothing.
        if (time > invincibilityTime) {
            invincibilityTime = time;
        }
    }

    public void DisableInvulnerability() {
        invincibilityTime = 0;
    }

    public void StartBlinking() {
        blinkTimer = maxInvincibilityTime;
    }

    // Update is called once per frame
    void Update()
    {
        if (invincibilityTime > 0)
        {
            invincibilityTime -= gameManager.deltaTime;
        }
        if (blinkTimer > 0)
        {
            blinkTimer -= gameManager.deltaTime;
            blinkShiftTimer -= gameManager.deltaTime;

            // Each 0.2 second period flips every material between 0 and 1, so a one second blink
            // toggles about five times. When the blink ends, the value is forced back to 0 so the
            // player is not left flashed.
            if (blinkShiftTimer <= 0)
            {
                blinkShiftTimer = 0.2f;
                foreach (Material m in materials) {
                    m.SetFloat("_FlashAmount", m.GetFloat("_FlashAmount") == 1 ? 0 : 1);
                }
            }

            if (blinkTimer <= 0)
            {
                foreach (Material m in materials) {
                    m.SetFloat("_FlashAmount", 0);
                }
            }
        }
    }

    public void AddHealth(int amount) {
        // Caps only at the top: 2 lives plus 2, with a maximum of 3, gives 3.
        if (lives + amount <= maxLives) {
            lives += amount;
        } else {
            lives = maxLives;
        }
        ChangeHearts();
    }

    public int GetHealth() {
        return lives;
    }

    public void TakeDamage(int amount)
    {
        // Damage during invincibility is ignored entirely: no sound, no blink and no event.
        if (invincibilityTime <= 0)
        {
            invincibilityTime = maxInvincibilityTime;
            lives -= amount;
            ChangeHearts();
            if (takeDamageSound != null) {
                SoundManager.PlaySFXSound(takeDamageSound);
            }

            if (takeDamageVoiceOver.Length > 0) {
                SoundManager.PlaySFXSound(takeDamageVoiceOver.SelectRandom(), 1, null, 0.33f);
            }

            if (lives <= 0)
            {
                gameManager.Lost();
            }

            blinkTimer = maxInvincibilityTime;
            // Setting this to zero makes the first toggle happen on the very next Update.
            blinkShiftTimer = 0;
            
            // Call Event
            if (onTakeDamage != null) {
                onTakeDamage(this, System.EventArgs.Empty);
            }
        }
    }

    private void ChangeHearts() {
        for (int i = 0; i < hearts.Count; i++) {
            // Hearts whose index is below lives show as healthy. With 2 lives and 3 hearts, hearts
            // 0 and 1 are healthy and heart 2 is dead, drawn with deadHeartSprite or, if none is
            // set, tinted dark grey.
            if (i <= lives - 1) {
                if (hearts[i].GetComponent<Image>().sprite != healthyHeartSprite) {
                    hearts[i].GetComponent<Image>().sprite = healthyHeartSprite;
                } else if (hearts[i].GetComponent<Image>().color != new Color(1, 1, 1)) {
                    hearts[i].GetComponent<Image>().color = new Color(1, 1, 1);
                }
            }
            else {
                if (deadHeartSprite == null) {
                    if (hearts[i].GetComponent<Image>().color != new Color(0.2f, 0.2f, 0.2f)) {
                        hearts[i].GetComponent<Image>().color = new Color(0.2f, 0.2f, 0.2f);
                    }
                }
                else if (i > lives - 1 && hearts[i].GetComponent<Image>().sprite != deadHeartSprite) {
                    hearts[i].GetComponent<Image>().sprite = deadHeartSprite;
                }
            }
        }
    } 
}

/*
 * Applies costumes to the player: Awake installs the default costume, and SetCostume later swaps
 * to a named one from costumeData. Each switch gives the sibling AnimationLayer a name prefix and
 * a movie clip, and hands the costume's material to PlayerHealth so that damage blinking covers
 * it. currentCostume records which costume object is active, so SetCostume can hide it before
 * showing the next one.
 */
using UnityEngine;
using GAF.Core;

public class PlayerCostume : MonoBehaviour {

    public CostumeData defaultCostume;

    public CostumeData[] costumeData;

    private AnimationLayer animationLayer;

    // The current costume
    private string costume;

    private CostumeData currentCostume;

	// Use this for initialization
	void Awake () {
        animationLayer = GetComponent<AnimationLayer>();
        if (animationLayer != null) {
            // An alternative prefix that is flagged on but left empty sets nothing, so the layer
            // keeps its previous prefix. Otherwise the prefix is the costume object's name plus an
            // underscore, so "Knight" gives "Knight_".
            if (defaultCostume.useAlternativePrefix) {
                if (defaultCostume.alternativePrefix != string.Empty) {
                    animationLayer.SetPrefix(defaultCostume.alternativePrefix + "_");
                }
            } else {
                animationLayer.SetPrefix(defaultCostume.costumeObject.name + "_");
            }
            // A regular GAFMovieClip is used when present, and the baked clip only when there is
            // none.
            if (defaultCostume.costumeObject.GetComponent<GAFMovieClip>() != null) {
                animationLayer.SetMovieClip(defaultCostume.costumeObject.GetComponent<GAFMovieClip>());
            } else {
                animationLayer.SetBakedMovieClip(defaultCostume.costumeObject.GetComponent<GAFBakedMovieClip>());
            }
        }

        PlayerHealth health = FindObjectOfType<PlayerHealth>();
        if (health != null) {
            if (defaultCostume.material != null) {
                health.SetMaterial(defaultCostume.material);
            }
        }
        costume = defaultCostume.costumeObject.name;
        currentCostume = defaultCostume;
        Debug.Log("Set current costume to default. Material is: " + currentCostume.material);
    }

    /// <summary>
    /// Changes the current costume
    /// </summary>
    public void SetCostume(string costume, bool baked = true) {
        // The name is stored before the search. If nothing matches, GetCostume still returns this
        // name, and the old costume object, hidden below, stays hidden.
        this.costume = costume;
        bool success = false;

        currentCostume.costumeObject.SetActive(false);

        foreach (CostumeData c in costumeData) {
            // The clip comes from the direct child that transform.Find locates by the same name,
            // so the entry name and the child name must agree. The baked flag alone decides which
            // clip component is read.
            if (c.costumeObject.name == costume) {
                if (animationLayer != null) {
                    if (baked) {
                        animationLayer.SetBakedMovieClip(transform.Find(costume).GetComponent<GAFBakedMovieClip>());
                    } else {
                        animationLayer.SetMovieClip(transform.Find(costume).GetComponent<GAFMovieClip>());
                    }
                    if (c.useAlternativePrefix) {
                        if (c.alternativePrefix != string.Empty) {
                            animationLayer.SetPrefix(c.alternativePrefix + "_");
                        }
                    } else {
                        animationLayer.SetPrefix(costume + "_");
                    }
                    if (animationLayer.GetDefaultAnimation() != string.Empty) {
                        animationLayer.Play(animationLayer.GetDefaultAnimation(), true, true);
                    }
                }
                PlayerHealth health = FindObjectOfType<PlayerHealth>();
                if (health != null && c.material != null) {
                    health.SetMaterial(c.material);
                }
                success = true;
                currentCostume = c;
                c.costumeObject.SetActive(true);
            }
        }

        if (!success) {
            Debug.LogWarning("Could not find costume! " + costume);
        }
    }

    public GameObject GetExtraAsset() {
        return currentCostume.extraAsset;
    }

    // Returns the current costume
    public string GetCostume() {
        return costume;
    }

    // Returns the current costume data
    public CostumeData GetCostumeData() {
        return currentCostume;
    }
}

/*
 * A shop Button for one trophy of a game, picked by the serialized index and the game given to
 * SetGame, which redraws it at once. UpdateButton dims the image with notBoughtColor until the
 * trophy is bought. It shows the price only while the trophy is unbought, and shows the equipped
 * mark only for a bought, equippable and equipped trophy.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TrophyShopButton : Button {
    public int index;
    public Image trophyImage;
    public TMP_Text priceText;
    public GameObject equippedMark;
    public Color notBoughtColor = new Color(0.3f, 0.3f, 0.3f, 1f);

    private string game;

    public void SetGame(string game) {
        this.game = game;
        UpdateButton();
    }

    public string GetGame() {
        return game;
    }

    public int GetIndex() {
        return index;
    }

    public void SetTrophySprite(Sprite sprite) {
        trophyImage.sprite = sprite;
    }

    public Sprite GetTrophySprite() {
        return trophyImage.sprite;
    }

    //Trophies of a locked game can't be bought
    public bool IsDisabled() {
        // When there is no GameLocker instance, no button counts as disabled.
        return GameLocker.instance != null && !GameLocker.instance[game];
    }

    public void UpdateButton() {
        Trophy trophy = TrophyController.GetTrophy(game, index);
        // If there is no trophy for this game and index, the button keeps whatever it showed
        // before.
        if(trophy == null) {
            return;
        }
        trophyImage.color = trophy.IsPurchased() ? Color.white : notBoughtColor;
        priceText.text = trophy.price.ToString();
        priceText.gameObject.SetActive(!trophy.IsPurchased());
        equippedMark.SetActive(trophy.IsPurchased() && trophy.equippable && trophy.equipped);
    }

    //Pulse the button while the egg tutorial points at it
    public void UseForTutorial(bool use) {
        if(use) {
            // The scale eases up to 1.1 times the current scale over 0.5 s and back, and -1 makes
            // the loop repeat without end.
            LeanTween.scale(gameObject, transform.localScale * 1.1f, 0.5f).setEaseInOutSine().setLoopPingPong(-1);
        } else {
            LeanTween.cancel(gameObject);
        }
    }
}

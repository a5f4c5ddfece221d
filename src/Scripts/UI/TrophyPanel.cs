/*
 * Shows one trophy, picked by game name and index, and lets the player buy it with tickets or
 * switch it between equipped and unequipped. SetCurrentTrophy reads the trophy from
 * TrophyController and fills the texts and buttons. BuyPressed and EquipPressed read the trophy
 * again and change it. UpdateFields then redraws this panel, the shop button given to
 * SetCurrentTrophyButton, and the ticket fields of every GameView. SetCurrentTrophy and
 * SetCurrentTrophyButton must both run before a press, because the handlers use the stored game,
 * index and button.
 */
using UnityEngine;
using TMPro;

public class TrophyPanel : MonoBehaviour {
    public GameObject popupPrefab;
    public UnityEngine.UI.Image trophyImage;
    public TMP_Text nameText;
    public TMP_Text descriptionText;
    public TMP_Text priceText;
    public GameObject buyButton;
    public GameObject equipButton;
    public TMP_Text equipText;

    private TrophyShopButton currentTrophyButton;
    private string game;
    private int index;

    public void SetTrophySprite(Sprite sprite) {
        trophyImage.sprite = sprite;
    }

    public void SetCurrentTrophyButton(TrophyShopButton button) {
        currentTrophyButton = button;
    }

    public void SetCurrentTrophy(string game, int index) {
        this.game = game;
        this.index = index;
        Trophy trophy = TrophyController.GetTrophy(game, index);
        nameText.text = trophy.name;
        descriptionText.text = trophy.description;
        priceText.text = trophy.price.ToString();
        // The price and the buy button show only until the trophy is bought. After that, the equip
        // button appears, but only for an equippable trophy.
        priceText.gameObject.SetActive(!trophy.IsPurchased());
        buyButton.SetActive(!trophy.IsPurchased());
        equipButton.SetActive(trophy.IsPurchased() && trophy.equippable);
        // The label names the action a press would take, so an equipped trophy shows "Unequip".
        equipText.text = trophy.equipped ? "Unequip" : "Equip";
    }

    public void BuyPressed() {
        Trophy trophy = TrophyController.GetTrophy(game, index);
        if(trophy.IsPurchased()) {
            return;
        }
        // If UseTickets returns false, the trophy is not bought and only the "Not enough tickets!"
        // popup appears, with an OK button that does nothing.
        if(TicketKeeper.UseTickets(trophy.price)) {
            TrophyController.BuyTrophy(game, index);
            UpdateFields();
        } else {
            ObjectPool.SpawnGameObject<PopupController>(popupPrefab).ConfigurePopup("Not enough tickets!", PopUpButtonType.okButton, delegate () { });
        }
    }

    public void EquipPressed() {
        Trophy trophy = TrophyController.GetTrophy(game, index);
        if(!trophy.IsPurchased() || !trophy.equippable) {
            return;
        }
        // The flag is saved straight away, so the toggle lasts past this panel.
        trophy.equipped = !trophy.equipped;
        TrophyController.SaveTrophies();
        UpdateFields();
    }

    public void ClosePressed() {
        gameObject.SetActive(false);
    }

    void UpdateFields() {
        SetCurrentTrophy(game, index);
        // This needs SetCurrentTrophyButton to have run first.
        currentTrophyButton.UpdateButton();
        foreach(GameView gv in FindObjectsOfType<GameView>()) {
            gv.UpdateTicketFields();
        }
    }
}

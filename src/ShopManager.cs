/*
 * Drives the upgrade screen: FocusOnShipId or FocusOnShip records the focused ship, marks its
 * button, and UpdateFocused redraws the name, stats and both action buttons from
 * GameManager.playerShips and ScoreManager's cash. BuyOrEquip and Upgrade check the same rules the
 * buttons show and spend through ChangePlayerCashScore with a negative amount. currentShipId
 * indexes playerShips, so each ship's shipId must equal its position there.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The upgrade screen's shop: shows the ship in focus, and buys, equips and upgrades it.
/// </summary>
public class ShopManager : MonoBehaviour {
    public static ShopManager instance;
    public AudioSource source;
    public int currentShipId;
    // One per ship, in GameManager.playerShips' order.
    public ShipButton[] shipButtons;
    public Text shipNameText;
    public Text shipDescText;
    public Image shipImage;
    public Text levelText;
    public Text statsText;
    public Button buyButton;
    public Text buyButtonText;
    public Button upgradeButton;
    public Text upgradeButtonText;

    private PlayerShip FocusedShip => GameManager.instance.playerShips[currentShipId];

    void Awake() {
        instance = this;
    }

    public void FocusOnShipId(int id) {
        FocusOnShip(GameManager.instance.playerShips[id], shipButtons[id].button);
    }

    /// <summary>
    /// The focused ship's button is marked as the chosen one by turning it off.
    /// </summary>
    public void FocusOnShip(PlayerShip ship, Button button) {
        // shipId is stored and later used as the index into playerShips.
        currentShipId = ship.shipId;
        foreach (ShipButton shipButton in shipButtons) {
            // Compared by reference, so only the exact button passed in is turned off.
            shipButton.button.interactable = shipButton.button != button;
        }
        UpdateFocused();
    }

    public void UpdateFocused() {
        PlayerShip ship = FocusedShip;
        int cash = ScoreManager.instance.cash;
        shipNameText.text = ship.shipName;
        shipDescText.text = ship.shipDesc;
        shipImage.sprite = ship.sprite;
        levelText.text = "Level " + ship.upgradeLvl;
        // "0.##" prints up to two decimals and drops trailing zeros: 0.5 shows as "0.5" and 2 as
        // "2".
        statsText.text = string.Format("Armor {0} +{1:0.##}\nDamage {2} +{3:0.##}\nSpeed {4:0.##} +{5:0.##}\nFire delay {6:0.##} -{7:0.##}",
            ship.maxHealth, ship.GetUpgradeValue(UpgradableStat.Armor),
            ship.projectileDamage, ship.GetUpgradeValue(UpgradableStat.Damage),
            ship.horizontalSpeed, ship.GetUpgradeValue(UpgradableStat.Speed),
            ship.fireRate, ship.GetUpgradeValue(UpgradableStat.FireRate));

        if (ship.ownerStatus == OwnerStatus.NotOwned) {
            buyButtonText.text = "Buy $" + ship.price;
            // An unowned ship's buy button stays off until the cash covers its price.
            buyButton.interactable = cash >= ship.price;
        } else {
            // An owned ship offers "Equip" and can be pressed; the equipped one reads "Equipped"
            // and cannot be.
            buyButtonText.text = ship.ownerStatus == OwnerStatus.Owned ? "Equip" : "Equipped";
            buyButton.interactable = ship.ownerStatus == OwnerStatus.Owned;
        }

        // At maxUpgradeLvl the button reads "Max level" and stays off whatever the cash.
        bool canUpgrade = ship.upgradeLvl < ship.maxUpgradeLvl;
        upgradeButtonText.text = canUpgrade ? "Upgrade $" + ship.upgradePrice : "Max level";
        upgradeButton.interactable = canUpgrade && cash >= ship.upgradePrice;
    }

    /// <summary>
    /// Buys the focused ship when it isn't owned and the cash covers it, else equips it.
    /// </summary>
    public void BuyOrEquip() {
        PlayerShip ship = FocusedShip;
        if (ship.ownerStatus == OwnerStatus.NotOwned) {
            // Checked again because the method can run without its button, as Commands' click
            // does.
            if (ScoreManager.instance.cash < ship.price) {
                return;
            }
            ScoreManager.instance.ChangePlayerCashScore(0, -ship.price);
            ship.ownerStatus = OwnerStatus.Owned;
            Utils.PlayAudio(source, AudioManager.instance.purchaseClip, 1, 0);
        } else if (ship.ownerStatus == OwnerStatus.Owned) {
            // For the equipped ship nothing changes here beyond the redraw and save below.
            GameManager.instance.ChangeShips(ship);
        }

        UpdateFocused();
        SaveManager.instance.Save();
    }

    public void Upgrade() {
        PlayerShip ship = FocusedShip;
        if (ship.upgradeLvl >= ship.maxUpgradeLvl || ScoreManager.instance.cash < ship.upgradePrice) {
            return;
        }

        ScoreManager.instance.ChangePlayerCashScore(0, -ship.upgradePrice);
        Utils.PlayAudio(source, AudioManager.instance.upgradeClip, 1, 0);
        // Adds one upgrade level after the price is taken.
        ship.UpgradeShip(1);
    }
}

/// <summary>
/// Serializable so the button list can be shown and set in the Inspector.
/// </summary>
[System.Serializable]
public class ShipButton {
    public Button button;
}

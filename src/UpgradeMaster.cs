/*
 * Runs the upgrade screen for the currently selected train. It reads per-train upgrade levels and
 * prices from StaticData, draws three fill bars with "n/10" labels, shows the stat for the
 * highlighted upgrade and lets the player buy the next level with gold. ChooseCurrentUpgrade
 * records the highlighted upgrade both as the type field and as the number currentUpgrade, and
 * UpdateGUI then redraws the bars, gold, detail text and buy button. BuyClick takes the gold,
 * raises the level in both StaticData.Upgrades and the train's upgrade_level, saves and redraws.
 * OnEnable resets the highlight to Engine each time the screen opens.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Used as the key into each train's upgrade data and base values.
/// </summary>
public enum UpgradeType { Engine, Brakes, Capacity }

public class UpgradeMaster : MonoBehaviour
{
    public Image speedImage;
    public Image brakesImage;
    public Image capacityImage;

    public Text speedText;
    public Text brakesText;
    public Text capacityText;

    public Text upgradePrice;
    public Button upgradeButton;

    public Text money;

    public UpgradeType type;

    public Button buyButton;

    public Image trainModel;

    public Sprite[] trainModels;

    Color orangeColor;
    Color greenColor;

    public Text currentLabel, currentValue, incrValue;

    /// <summary>
    /// The highlighted upgrade as 1, 2 or 3, kept in step with type; it stays 0 until the first
    /// ChooseCurrentUpgrade, and UpdateCurrentInfo(0) changes nothing.
    /// </summary>
    int currentUpgrade;

    void Start()
    {

        orangeColor = new Color32(255, 186, 10, 255);
        greenColor = new Color32(128, 174, 17, 255);

        // This first UpdateGUI runs with currentUpgrade still 0, so the detail text is filled only
        // by the ChooseCurrentUpgrade call after it.
        UpdateGUI();
        ChooseCurrentUpgrade(1);
    }

    void OnEnable()
    {
        // trainModels needs a sprite at every index SelectedTrain can take.
        trainModel.overrideSprite = trainModels[StaticData.SelectedTrain];

        UpdateGUI();
        ChooseCurrentUpgrade(1);
    }

    /// <summary>
    /// Maps 1 to Engine, 2 to Brakes and 3 to Capacity; any other number leaves type and colours as
    /// they were but is still stored in currentUpgrade.
    /// </summary>
    public void ChooseCurrentUpgrade(int type)
    {
        switch (type)
        {
            case 1:
                this.type = UpgradeType.Engine;
                speedImage.color = greenColor;
                brakesImage.color = orangeColor;
                capacityImage.color = orangeColor;
                break;
            case 2:
                this.type = UpgradeType.Brakes;
                speedImage.color = orangeColor;
                brakesImage.color = greenColor;
                capacityImage.color = orangeColor;
                break;
            case 3:
                this.type = UpgradeType.Capacity;
                speedImage.color = orangeColor;
                brakesImage.color = orangeColor;
                capacityImage.color = greenColor;
                break;

            default: break;
        }
        currentUpgrade = type;
        UpdateCurrentInfo(type);
        UpdateGUI();

    }


    void UpdateGUI()
    {
        // Levels are zero-based, so level 0 shows "1/10" and level 9 shows "10/10".
        speedText.text = (StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Engine].level + 1).ToString() + "/10";
        brakesText.text = (StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Brakes].level + 1).ToString() + "/10";
        capacityText.text = (StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Capacity].level + 1).ToString() + "/10";
        Debug.Log(StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Engine].level + 1f);
        Debug.Log((StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Engine].level + 1f) / 10f);

        // The bar fill is (level + 1) / 10, so level 4 fills half the bar.
        speedImage.fillAmount = ((StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Engine].level + 1) / 10.0f);
        brakesImage.fillAmount = ((StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Brakes].level + 1) / 10.0f);
        capacityImage.fillAmount = ((StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Capacity].level + 1) / 10.0f);

        money.text = StaticData.gold.ToString();

        UpdateCurrentInfo(currentUpgrade);
        UpdateButton();
    }

    void UpdateCurrentInfo(int i)
    {
        switch (i)
        {
            case 1:
                currentLabel.text = "SPEED ";
                // Speed is base_speed * kmh_mul * the train's engine base value, plus 10 per
                // level; with a base product of 100, level 3 shows 130.
                currentValue.text = ((MainController.base_speed * MainController.kmh_mul) * StaticData.trains[StaticData.SelectedTrain].base_val[UpgradeType.Engine] + StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Engine].level * 10).ToString();
                incrValue.text = "+10";

                // Level 9 is the top level, so the "+10" hint is hidden there.
                if (StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Engine].level == 9)
                {
                    incrValue.enabled = false;
                }
                else
                {
                    incrValue.enabled = true;
                }

                break;
            case 2:
                currentLabel.text = "BRAKES ";
                // The brakes base value is scaled by 100, and each level adds 10 to it.
                currentValue.text = ((StaticData.trains[StaticData.SelectedTrain].base_val[UpgradeType.Brakes])*(100.0f) + StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Brakes].level * 10).ToString();
                incrValue.text = "+10";

                if (StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Brakes].level == 9)
                {
                    incrValue.enabled = false;
                }
                else
                {
                    incrValue.enabled = true;
                }
                break;
            case 3:
                currentLabel.text = "CAPACITY ";
                // Capacity adds 5 per level to the train's base value, matching the "+5" hint.
                currentValue.text = (StaticData.trains[StaticData.SelectedTrain].base_val[UpgradeType.Capacity] + StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Capacity].level * 5).ToString();
                incrValue.text = "+5";

                if (StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Capacity].level == 9)
                {
                    incrValue.enabled = false;
                }
                else
                {
                    incrValue.enabled = true;
                }
                break;

            default: break;
        }
    }




     /// <summary>
     /// This is the price of the next level of the selected type, indexed by its current level, so
     /// it changes whenever type or level changes.
     /// </summary>
     int GetPrice { get { return StaticData.Upgrades[StaticData.SelectedTrain][type].prices[StaticData.Upgrades[StaticData.SelectedTrain][type].level]; } }

    public void BuyClick()
    {
        // If the player lacks the gold, nothing is bought and nothing is saved.
        if (StaticData.gold < GetPrice) return;

        StaticData.gold -= GetPrice;

        StaticData.Upgrades[StaticData.SelectedTrain][type].level++;

        // The level is raised in both StaticData.Upgrades and the train's upgrade_level; these two
        // copies must be kept equal.
        StaticData.trains[StaticData.SelectedTrain].upgrade_level[type]++;

        UpdateButton();

        money.text = StaticData.gold.ToString();

        StaticData.Save();
        UpdateGUI();
    }

    void UpdateButton()
    {
        // The buy button is hidden once the level reaches the last price index; with 10 prices
        // that is level 9. This means GetPrice is only shown for levels below that index.
        if (StaticData.Upgrades[StaticData.SelectedTrain][type].level == StaticData.Upgrades[StaticData.SelectedTrain][type].prices.Length-1)
        {
            buyButton.gameObject.SetActive(false);
        }
        else
        {
            buyButton.gameObject.SetActive(true);
            upgradePrice.text = GetPrice.ToString();
        }
    }

    void Update()
    {

    }
}

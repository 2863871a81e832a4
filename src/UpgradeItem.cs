/*
 * Shows and buys one upgrade type for the train selected in StaticData, keeping the level label,
 * price, buy button and gold display in step. A purchase spends gold, raises the level in both
 * StaticData.Upgrades and the train's TrainInfo, then saves.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeItem : MonoBehaviour
{
	public UpgradeType type;
	public Text level_label;
	public Text price_label;
	public GameObject buy_button;
    public Text money;

    private void OnEnable()
    {
        level_label.text = "LEVEL " + StaticData.Upgrades[StaticData.SelectedTrain][type].level;
        UpdateButton();
        money.text = StaticData.gold.ToString();
    }

    public void BuyClick()
	{
        // With too little gold the click does nothing and shows no message.
        if (StaticData.gold < GetPrice)
        {
            return;
        }
		
		StaticData.gold -= GetPrice;
		StaticData.Upgrades[StaticData.SelectedTrain][type].level ++;
		StaticData.trains[StaticData.SelectedTrain].upgrade_level[type]++;

		UpdateButton();
        money.text = StaticData.gold.ToString();

		StaticData.Save();
	}

	int GetPrice 
	{
		get {
			return StaticData.Upgrades[StaticData.SelectedTrain][type].prices[StaticData.Upgrades[StaticData.SelectedTrain][type].level];}
	}
	

	void UpdateButton ()
	{
		// The buy button hides once the level reaches the last index of prices, for example level
		// 3 with four prices; the label shows level plus one, so levels are displayed from 1.
		if (StaticData.Upgrades[StaticData.SelectedTrain][type].level == StaticData.Upgrades[StaticData.SelectedTrain][type].prices.Length - 1)
		{
			buy_button.SetActive(false);
		}
		else 
		{
			buy_button.SetActive(true);
			price_label.text = GetPrice.ToString();
		}

        level_label.text = "LEVEL " + (StaticData.Upgrades[StaticData.SelectedTrain][type].level + 1);       
	}
}

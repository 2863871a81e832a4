/*
 * Drives one shop card. It shows a train's upgraded stats, its price and the player's gold, and it
 * handles buying, selecting and starting the game. The card's sibling index is its id in
 * StaticData.trains and StaticData.Upgrades, so the card order must match the train order.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopBlock : MonoBehaviour
{
	public Image trainImage;
	public Text engineText;
	public Text brakeText;
	public Text capacityText;
	public Text nameTrain;
	public Button buyButton;
	public Button goButton;
	public Button selectButton;
	public Text priceText;
	public Text goldText;

	public int id;

	public bool selected;

	Vector3 defaultScale;

	private void Start()
	{
		defaultScale = transform.localScale;

		id = transform.GetSiblingIndex();
		buyButton.onClick.AddListener(() => {
			Buy();
		});
		goButton.onClick.AddListener(() =>
		{
			FindObjectOfType<MenuController>().LoadGame();
		});
		selectButton.onClick.AddListener(() => {
			SelectTrain();
		});

		// The first card starts enlarged with its go button showing, but StaticData.SelectedTrain
		// is not set here.
		if (id == 0)
		{
			transform.localScale = new Vector3(1f, 1f, 1f);
			goButton.gameObject.SetActive(true);
		}

		

		UpdateHUDs();
	}

	private void Update()
	{
	}

	private void OnEnable()
	{
		// The card refreshes on every enable; on the first enable this runs before Start assigns
		// id.
		UpdateHUDs();
	}

	void UpdateHUDs()
	{
		TrainInfo train = StaticData.trains[id];

		// Each upgrade level adds 10 to engine and brakes and 5 to capacity; for example, a brake
		// base of 0.5 at level 2 shows 0.5*100+20 = 70.
		engineText.text = (MainController.base_speed * MainController.kmh_mul * train.base_val[UpgradeType.Engine] + (StaticData.Upgrades[id][UpgradeType.Engine].level * 10)).ToString();
		brakeText.text = (train.base_val[UpgradeType.Brakes] * 100f + (StaticData.Upgrades[id][UpgradeType.Brakes].level * 10)).ToString();
		capacityText.text = (train.base_val[UpgradeType.Capacity] + (StaticData.Upgrades[id][UpgradeType.Capacity].level * 5)).ToString();

		selectButton.enabled = train.bought;
		buyButton.gameObject.SetActive(!train.bought);
		priceText.text = train.price.ToString();
		goldText.text = StaticData.gold.ToString();

		Debug.Log(train.trainName);
		nameTrain.text = train.trainName;
    }

	public void Buy()
	{
		Debug.Log("BUY");
		var train = StaticData.trains[id];

		// Too little gold returns without any change; otherwise the purchase is saved before the
		// train is selected.
		if (StaticData.gold < train.price)
			return;

		StaticData.gold -= train.price;
		train.bought = true;

		StaticData.Save();

		SelectTrain();

		UpdateHUDs();
	}



	public void SelectTrain()
	{
		foreach (Transform child in transform.parent)
		{
			Debug.Log("!!!!!");
			var block = child.GetComponent<ShopBlock>();
			if (block != null)
			{
				Debug.Log("*******");
				// defaultScale is set in each card's Start, so sibling cards must have started
				// before this runs.
				child.localScale = block.defaultScale;
				block.selected = false;
				block.goButton.gameObject.SetActive(false);
			}
		}

		selected = true;
		transform.localScale = new Vector3(1f, 1f, 1f);
		goButton.gameObject.SetActive(true);

		StaticData.SelectedTrain = id;

		UpdateHUDs();
	}
}

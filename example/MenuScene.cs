// The Menu scene: the menu's panels with their buttons, the train shop, the upgrades, the daily
// reward, the reward wheel, the cross-promo banner and the ads.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VALRABEX.Plugins.DailyReward;
using VALRABEX.Plugins.RewardSpin;
using static Example.Build;

namespace Example
{
    public static class MenuScene
    {
        public static void Build()
        {
            GameObject ads = Obj("Ads", null);
            ads.AddComponent<MIBEVO_Init>();
            ads.AddComponent<MIBEVO_Show>();

            Transform ui = Ui("Menu", null).transform;
            ui.gameObject.AddComponent<Canvas>();
            GameObject controllerObject = Obj("MenuController", null);
            // The controller object stays inactive while its fields are wired. It is switched on
            // at the end of Build, so it wakes only once everything it refers to exists.
            controllerObject.SetActive(false);
            MenuController menu = controllerObject.AddComponent<MenuController>();
            menu.URL = "https://play.google.com/store/apps/developer?id=subwaydev";
            // Every menu panel starts hidden.
            menu.Start = Ui("Start", ui, false);
            menu.Mode = Ui("Mode", ui, false);
            menu.Line = Ui("Line", ui, false);
            menu.Level = Ui("Level", ui, false);
            menu.Upgrades = Ui("Upgrades", ui, false);
            menu.Loading = Ui("Loading", ui, false);
            Label("Text", menu.Loading.transform, "LOADING...");
            menu.SelectTrain = Ui("SelectTrain", ui, false);
            menu.warning = Ui("Warning", ui, false);
            GameObject missionLines = Ui("MissionLines", ui, false);
            GameObject settings = Ui("Settings", ui, false);

            // This Gold label sits directly under the menu root and is found again by name for
            // goldObjects.
            Label("Gold", ui, "0");
            Btn("FreeGames", ui, menu.FreeGames);
            Btn("Options", ui, Show(settings, true));
            Btn("Clear", ui, menu.Clear);
            // Arcade passes 1 and Hardcore passes 2, and each then closes the settings panel.
            Btn("Arcade", settings.transform, () => menu.ChooseSetting(1), Show(settings, false));
            Btn("Hardcore", settings.transform, () => menu.ChooseSetting(2), Show(settings, false));

            Btn("Missions", menu.Mode.transform, Show(menu.Mode, false), Show(missionLines, true));
            Btn("FreeRide", menu.Mode.transform, Show(menu.Mode, false), Show(menu.Line, true));

            menu.line_groups = new GameObject[2];
            // There are two groups of lines, and only the first starts active.
            for (int g = 0; g < 2; g++) menu.line_groups[g] = Ui("Group " + (g + 1), missionLines.transform, g == 0);
            for (int line = 1; line <= 3; line++)
            {
                // Copying line into n gives each closure its own line number.
                int n = line;
                LineButtonOf("Line " + n, menu.line_groups[(n - 1) / 2].transform, n, false,
                    () => menu.SetLine(n), Show(missionLines, false), Show(menu.Level, true));
                // Each line also gets a free-ride button in the Line panel, which loads free ride
                // on that line directly.
                LineButtonOf("Line " + n, menu.Line.transform, n, true, () => menu.LoadFreeRide(n));
            }
            Button next = Btn("Next", missionLines.transform), prev = Btn("Prev", missionLines.transform);
            // Prev starts locked. Next and Prev each pass their own button to the controller and
            // then unlock the other.
            prev.interactable = false;
            next.onClick.AddListener(() => { menu.NextLines(next); prev.interactable = true; });
            prev.onClick.AddListener(() => { menu.PrevLines(prev); next.interactable = true; });
            Btn("Back", missionLines.transform, Show(missionLines, false), Show(menu.Mode, true));
            Btn("Back", menu.Line.transform, Show(menu.Line, false), Show(menu.Mode, true));

            Transform missions = Ui("Missions", menu.Level.transform).transform;
            menu.level_buttons = new LevelButton[10];
            for (int i = 0; i < 10; i++)
            {
                Button b = Btn("Mission " + (i + 1), missions);
                // All ten mission buttons start locked, with their labels disabled.
                b.interactable = false;
                LevelButton level = b.gameObject.AddComponent<LevelButton>();
                level.button = b;
                level.label = Label("Label", b.transform);
                level.label.enabled = false;
                level.block_image = Picture("Lock", b.transform);
                Picture("Open", b.transform);
                // The closure captures level, declared in the loop body, so each button loads its
                // own level before the level panel gives way to the train choice.
                b.onClick.AddListener(() => { menu.LoadLevel(level); menu.Level.SetActive(false); menu.SelectTrain.SetActive(true); });
                menu.level_buttons[i] = level;
            }
            Btn("Back", menu.Level.transform, Show(menu.Level, false), Show(missionLines, true));

            Transform cards = Ui("Trains", menu.SelectTrain.transform).transform;
            for (int i = 0; i < StaticData.trains.Length; i++) Card(cards, i);
            Btn("Upgrades", menu.SelectTrain.transform, Show(menu.SelectTrain, false), Show(menu.Upgrades, true));
            Btn("Back", menu.SelectTrain.transform, Show(menu.SelectTrain, false), Show(menu.Mode, true));

            // The menu's gold label and the upgrade screen's gold label are both handed to the
            // controller as goldObjects.
            menu.goldObjects = new[] { ui.Find("Gold").GetComponent<Text>(), UpgradeScreen(menu) };
            Btn("Back", menu.Upgrades.transform, Show(menu.Upgrades, false), Show(menu.SelectTrain, true));

            DailyReward(ui);
            RewardSpin(ui);
            Promo();
            // Switching the controller on last means the daily reward, the wheel and the promo
            // banner also exist when it wakes.
            controllerObject.SetActive(true);
        }

        /// <summary>
        /// The actions go straight to Btn and run in order. The open and close sprites are separate
        /// blank sprites.
        /// </summary>
        static void LineButtonOf(string name, Transform parent, int id, bool freeRide, params Action[] onClick)
        {
            Button b = Btn(name, parent, onClick);
            LineButton line = b.gameObject.AddComponent<LineButton>();
            line.id = id;
            line.isFreeRide = freeRide;
            line.open = Blank();
            line.close = Blank();
            Label("Label", b.transform, "LINE " + id);
            line.img = Picture("Image", b.transform);
            Picture("Lock", b.transform);
        }

        static void Card(Transform cards, int i)
        {
            GameObject go = Ui("Train " + (i + 1), cards);
            // Each train card is scaled to 0.8. Its Go button is hidden while Buy and Select stay
            // visible.
            go.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            ShopBlock card = go.AddComponent<ShopBlock>();
            card.trainImage = Picture("Image", go.transform);
            card.nameTrain = Label("Name", go.transform);
            card.engineText = Label("Engine", go.transform);
            card.brakeText = Label("Brakes", go.transform);
            card.capacityText = Label("Capacity", go.transform);
            card.priceText = Label("Price", go.transform);
            card.goldText = Label("Gold", go.transform);
            card.buyButton = Btn("Buy", go.transform);
            card.selectButton = Btn("Select", go.transform);
            card.goButton = Btn("Go", go.transform);
            card.goButton.gameObject.SetActive(false);
        }

        static Text UpgradeScreen(MenuController menu)
        {
            Transform panel = menu.Upgrades.transform;
            UpgradeMaster master = panel.gameObject.AddComponent<UpgradeMaster>();
            master.speedImage = Picture("EngineBar", panel);
            master.brakesImage = Picture("BrakesBar", panel);
            master.capacityImage = Picture("CapacityBar", panel);
            master.speedText = Label("EngineLevel", panel);
            master.brakesText = Label("BrakesLevel", panel);
            master.capacityText = Label("CapacityLevel", panel);
            master.currentLabel = Label("Current", panel);
            master.currentValue = Label("Value", panel);
            master.incrValue = Label("Increase", panel);
            master.money = Label("Gold", panel);
            master.trainModel = Picture("Train", panel);
            master.trainModels = StaticData.trains.Select(t => Blank()).ToArray();
            Btn("Engine", panel, () => master.ChooseCurrentUpgrade(1));
            Btn("Brakes", panel, () => master.ChooseCurrentUpgrade(2));
            Btn("Capacity", panel, () => master.ChooseCurrentUpgrade(3));
            // buyButton and upgradeButton are one button, whose click runs master.BuyClick. The
            // price label sits inside it.
            master.buyButton = master.upgradeButton = Btn("Buy", panel, master.BuyClick);
            master.upgradePrice = Label("Price", master.buyButton.transform);
            Transform items = Ui("Items", panel).transform;
            // One row per upgrade type, named after it, each with its own Buy button and price
            // label. Every row writes to the master's gold label.
            foreach (UpgradeType type in new[] { UpgradeType.Engine, UpgradeType.Brakes, UpgradeType.Capacity })
            {
                GameObject row = Ui(type.ToString(), items);
                UpgradeItem item = row.AddComponent<UpgradeItem>();
                item.type = type;
                item.level_label = Label("Level", row.transform);
                item.money = master.money;
                Button buy = Btn("Buy", row.transform, item.BuyClick);
                item.buy_button = buy.gameObject;
                item.price_label = Label("Price", buy.transform);
            }
            return master.money;
        }

        static void DailyReward(Transform ui)
        {
            // The reward object is inactive while the handler and script are linked and the
            // handler's fields are filled, and it is switched on at the end.
            GameObject go = Obj("DailyReward", null);
            go.SetActive(false);
            DailyRewardUIHandler handler = go.AddComponent<DailyRewardUIHandler>();
            DailyRewardScript script = go.AddComponent<DailyRewardScript>();
            script.dailyRewardUIHandler = handler;
            script.showDebugPanel = true;
            handler.audioSource = Sound("Sound", go.transform);
            handler.panel = Ui("DailyReward", ui, false);
            handler.stars = new Image[7];
            // Seven day slots, each holding one star image, stored in day order.
            for (int i = 0; i < 7; i++) handler.stars[i] = Picture("Star", Ui("Day " + (i + 1), handler.panel.transform).transform);
            handler.SubTitle = Label("Title", handler.panel.transform);
            handler.DailyCount = Label("Count", handler.panel.transform);
            Btn("Close", handler.panel.transform, handler.OnCloseClick);
            handler.debugPanel = Ui("DailyDebug", ui, false);
            // Makes one Text with a DailyRewardText for each value of InfoType, named after that
            // value.
            foreach (DailyRewardText.InfoType info in Enum.GetValues(typeof(DailyRewardText.InfoType)))
                Ui(info.ToString(), handler.debugPanel.transform).AddComponent<Text>().gameObject.AddComponent<DailyRewardText>().currentType = info;
            Btn("Clear", handler.debugPanel.transform, handler.OnClearPrefs);
            Btn("Reset", handler.debugPanel.transform, handler.OnResetClick);
            Btn("AddDay", handler.debugPanel.transform, handler.OnAddDayClick);
            Btn("AddHour", handler.debugPanel.transform, handler.OnAddHourClick);
            // The Claim button sits on the menu root, not inside the reward panel.
            Btn("Claim", ui, handler.OnClaimClick);
            go.SetActive(true);
        }

        static void RewardSpin(Transform ui)
        {
            GameObject go = Obj("RewardSpin", null);
            go.SetActive(false);
            RewardSpinUIHandler handler = go.AddComponent<RewardSpinUIHandler>();
            RewardSpinScript script = go.AddComponent<RewardSpinScript>();
            script.rewardSpinUIHandler = handler;
            SpinWheelSetup setup = ScriptableObject.CreateInstance<SpinWheelSetup>();
            // Six rewards of 0, 50, 100, 0, 200 and 500. The last has chance 5 and each of the
            // others has 19, so the chances add up to 5 * 19 + 5 = 100.
            setup.rewardsList = new[] { 0, 50, 100, 0, 200, 500 }.Select((c, i) => new RewardItem { count = c, chance = i == 5 ? 5 : 19 }).ToArray();
            setup.speed = 720;
            setup.spinDurationMin = 2;
            setup.spinDurationMax = 4;
            script.spinWheelSetup = setup;
            // The Fortune button sits on the menu root, outside the hidden wheel panel.
            handler.spinWheelBtn = new[] { Btn("Fortune", ui) };
            handler.panel = Ui("Wheel", ui, false);
            handler.moneyText = Label("Gold", handler.panel.transform);
            Ui("SpinWheel", handler.panel.transform).AddComponent<SpinWheel>();
            handler.spinBtn = Btn("Spin", handler.panel.transform);
            Btn("Close", handler.panel.transform, handler.OnCloseClick);
            handler.popupWin = Ui("Win", handler.panel.transform, false);
            handler.textTitle = Label("Title", handler.popupWin.transform);
            handler.textCount = Label("Count", handler.popupWin.transform);
            handler.formatTitle = new[] { "YOU WON {0} COINS!", "CONGRATULATIONS! {0} COINS!" };
            // Collect applies the reward first and then closes the panel.
            Btn("Collect", handler.popupWin.transform, script.ApplyReward, handler.OnCloseClick);
            handler.popupLose = Ui("Lose", handler.panel.transform, false);
            Label("Title", handler.popupLose.transform, "NO LUCK THIS TIME");
            Btn("Ok", handler.popupLose.transform, handler.OnCloseClick);
            handler.soundCoins = Sound("Coins", go.transform);
            go.SetActive(true);
        }

        static void Promo()
        {
            Transform canvas = Ui("Promo", null).transform;
            // The promo canvas is disabled from the start, so Host treats the banner and its
            // button as hidden.
            canvas.gameObject.AddComponent<Canvas>().enabled = false;
            GameObject go = Ui("Banner", canvas);
            CrossPromoBanner banner = go.AddComponent<CrossPromoBanner>();
            banner.showOnStart = true;
            banner.removeThisApp = true;
            // The banner's address comes from the BannerServer pattern, which has two
            // placeholders.
            banner.bannerServerURL = Host.BannerServer;
            banner.uiBannerImg = go.AddComponent<Image>();
            go.AddComponent<Button>().onClick.AddListener(banner.BtnBanner);
        }
    }
}

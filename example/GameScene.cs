// The Game scene: the line generator with its pieces and data, the train and its consists, the
// cameras, lights, sounds, weather, free-ride signs, the walking player and the game's UI.
using System.Collections.Generic;
using System.Linq;
using DigitalRuby.RainMaker;
using TalroDor.VSRATE;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using static Example.Build;

namespace Example
{
    public static class GameScene
    {
        /// <summary>
        /// Builds the game scene in one pass. The controller and its GameEvents come first, so
        /// every later step can store into mc and events. The UI builders run last, in a fixed
        /// order.
        /// </summary>
        public static void Build()
        {
            Obj("Ads", null).AddComponent<MIBEVO_Show>();
            GameObject controller = Obj("Controller", null);
            MainController mc = controller.AddComponent<MainController>();
            mc.URL = "https://play.google.com/store/apps/details?id=" + Application.bundleIdentifier;
            GameEvents events = mc.events = controller.AddComponent<GameEvents>();

            Transform prefabs = Obj("Prefabs", null).transform;
            // The prefab root is switched off before its children are made, so the passenger and
            // every piece built under it stay inactive in the hierarchy.
            prefabs.gameObject.SetActive(false);
            GameObject passenger = Obj("Passenger", prefabs);
            passenger.AddComponent<Animator>();
            // Track.Prefabs gets the inactive prefab root, the passenger and a new animator
            // controller, and returns the tunnel, station and finish pieces wired below.
            Pieces pieces = Track.Prefabs(prefabs, passenger, new RuntimeAnimatorController());

            mc.subway = Obj("Subway", null).transform;
            SubwayGenerator generator = mc.generator = Obj("Generator", null).AddComponent<SubwayGenerator>();
            generator.DATA = Track.LineData();
            generator.destination = mc.subway;
            // All three countries get the same tunnel set, and the next two lines likewise share
            // one station and one finish piece, so every country's fields hold the same pieces.
            generator.americanTunnels = generator.germanyTunnels = generator.englandTunnels = pieces.tunnels;
            generator.americanStations = generator.germanyStations = generator.englandStations = new[] { pieces.station };
            generator.americanFinish = generator.germanyFinish = generator.englandFinish = new[] { pieces.finish };

            mc.t1 = Obj("T1", null).transform;
            mc.t2 = Obj("T2", null).transform;
            mc.global_light = Obj("Sun", null).AddComponent<Light>();
            events.Tunnels = Obj("Tunnels", null);
            mc.some_train = events.some_train = Obj("SomeTrain", null);
            mc.cam = Obj("Camera", null).AddComponent<Camera>();

            GameObject head = Obj("Train", null);
            // One MainTrain serves as both mc.player and mc.mainTrain.
            MainTrain train = mc.player = mc.mainTrain = head.AddComponent<MainTrain>();
            // The body box is centred 1.5 above the origin with a height of 3, so it spans y 0 to
            // 3. It is 3 wide and 2 long.
            Box(head, new Vector3(0, 1.5f, 0), new Vector3(3, 3, 2));
            train.heigth = 2.5f;
            train.forward = Obj("Forward", head.transform, 0, 0, 1).transform;
            train.backward = Obj("Backward", head.transform, 0, 0, -1).transform;
            train.look_transform = Obj("Look", head.transform, 0, 0, 5).transform;
            RCCEnterExitCar door = head.AddComponent<RCCEnterExitCar>();
            // A thin solid box, 0.2 by 2 by 6, on a child placed 1.7 to the side and 1 back. The
            // EnterTrain tag goes on that child, not on the train.
            Box(Obj("EnterTrain", head.transform, 1.7f, 1, -1), Vector3.zero, new Vector3(0.2f, 2, 6), "EnterTrain");
            mc.lights = new[] { Obj("Headlight", head.transform, 0, 2, 1).AddComponent<Light>() };
            // The list order fixes the camera positions: cab, side, far, then a cabin point at the
            // train's own origin.
            mc.camera_positions = new List<Transform> {
                Obj("CamCab", head.transform, 0, 2.5f, 0.5f).transform,
                Obj("CamSide", head.transform, 6, 4, -10).transform,
                Obj("CamFar", head.transform, 0, 10, -40).transform,
                Obj("CamCabin", head.transform).transform };
            Transform consists = Obj("Trains", null).transform;
            // Twenty slots. The first loop fills one consist per entry of StaticData.trains,
            // numbered from 1. Slots 10 to 19 are then all set to the single freight consist,
            // which replaces anything the loop wrote there.
            train.different_trains = new Train[20];
            for (int i = 0; i < StaticData.trains.Length; i++) train.different_trains[i] = Track.Consist("Consist " + (i + 1), consists, 2, false, train);
            Train freight = Track.Consist("Freight", consists, 3, true, train);
            for (int i = 10; i < 20; i++) train.different_trains[i] = freight;

            // Two keys each: the plus curve falls from 0.5 at time 0 to 0.1 at time 1, while the
            // minus curve rises from 0.2 to 0.4.
            mc.spd_plus_delta = Curve(0, 0.5f, 1, 0.1f);
            mc.spd_minus_delta = Curve(0, 0.2f, 1, 0.4f);
            SoundController sound = mc.snd_controller = Obj("Sound", null).AddComponent<SoundController>();
            sound.doors_open = Sound("DoorsOpen", sound.transform);
            sound.doors_close = Sound("DoorsClose", sound.transform);
            sound.doors_open_announce = Sound("OpenAnnounce", sound.transform);
            sound.doors_close_announce = Sound("CloseAnnounce", sound.transform);
            sound.tunnel = Sound("Tunnel", sound.transform);
            sound.random_station = new[] { Sound("Station 1", sound.transform), Sound("Station 2", sound.transform) };
            mc.brakes_snd = Sound("Brakes", sound.transform);
            mc.brakes_snd.clip = new AudioClip { length = 2f };
            mc.train_snd = Sound("Train", sound.transform);
            mc.train_snd.loop = true;

            // The day and night controller is also the train's ambient_light and uses the Sun from
            // mc.global_light. Its skyboxes are named Day and Night, so the sky name that
            // Host.Show prints tells them apart.
            DayAndNight day = train.ambient_light = Obj("DayAndNight", null).AddComponent<DayAndNight>();
            day.skyboxDay = new Material { name = "Day" };
            day.skyboxNight = new Material { name = "Night" };
            day.GlobalLight = mc.global_light;
            RainScript rain = Obj("Rain", null).AddComponent<RainScript>();
            // The rain falls object starts inactive. Host.Show reports rain or dry from whether it
            // is active.
            rain.RainFall = Obj("RainFall", rain.transform);
            rain.RainFall.SetActive(false);
            rain.RainSound = new AudioClip { name = "Rain" };
            // The weather component's rain field is filled by name through Build.Set, which also
            // reaches non-public fields.
            Set(Obj("Weather", null).AddComponent<SetWeatherOnLevel>(), "rain", rain);

            // All game UI hangs under one Canvas. The order of the calls below matters, because
            // Screens puts its Pause button inside the controls panel that Controls creates.
            Transform ui = Ui("UI", null).transform;
            ui.gameObject.AddComponent<Canvas>();
            Controls(mc, ui, door);
            FreeRide(events, ui);
            Screens(mc, ui);
            Player(mc, ui);
            RateUs(ui);
        }

        /// <summary>
        /// Builds the same controls twice, once for arcade and once for hardcore, and both sets
        /// start hidden. Arcade brakes with a lever, while hardcore brakes with separate Brake and
        /// Release buttons.
        /// </summary>
        static void Controls(MainController mc, Transform ui, RCCEnterExitCar door)
        {
            Transform controls = Ui("Controls", ui).transform;
            mc.trainUi = new[] { controls.gameObject };
            mc.arcadeControls = Ui("Arcade", controls, false);
            mc.hardcoreControls = Ui("Hardcore", controls, false);
            foreach (GameObject set in new[] { mc.arcadeControls, mc.hardcoreControls })
            {
                Transform t = set.transform;
                Lever("Speed", t, mc.ChangeSpeed);
                if (set == mc.arcadeControls) Lever("Brake", t, mc.ChangeBrake);
                else
                {
                    Btn("Brake", t, mc.ChangeBrake);
                    Btn("Release", t, mc.RemoveBrake);
                }
                // The direction button carries a SwitchButton that moves its Knob child between y
                // -20 and y 20. Each set gets its own switcher.
                Button direction = Btn("Direction", t);
                SwitchButton switcher = direction.gameObject.AddComponent<SwitchButton>();
                switcher.target = (RectTransform)Ui("Knob", direction.transform).transform;
                switcher.OnPosition = new Vector2(0, -20);
                switcher.OffPosition = new Vector2(0, 20);
                direction.onClick.AddListener(switcher.Click);
                Button doors = Btn("Doors", t);
                ToggleButton toggle = doors.gameObject.AddComponent<ToggleButton>();
                doors.onClick.AddListener(toggle.Click);
                // Only the arcade set's switcher and door toggle are stored as revers_direction
                // and doors_button. The hardcore toggle goes to doors_button_hardcore, and only
                // the hardcore direction button also calls ChangeDirection.
                if (set == mc.arcadeControls) { mc.revers_direction = switcher; mc.doors_button = toggle; }
                else
                {
                    mc.doors_button_hardcore = toggle;
                    // The closure captures switcher, which is declared inside the loop body, so
                    // each set passes its own switcher.
                    direction.onClick.AddListener(() => mc.ChangeDirection(switcher));
                }
                Btn("Lights", t, mc.Lights);
                // This button always passes -1 to SwapCamera.
                Btn("Camera", t, () => mc.SwapCamera(-1));
            }
            // Full-scale values are 160 for the speedometer and 100 for the tachometer.
            mc.speedometre = Gauge("Speedometer", controls, 160);
            mc.tahometre = Gauge("Tachometer", controls, 100);
            Minimap map = mc.minmap = Ui("Minimap", controls).AddComponent<Minimap>();
            map.station = (RectTransform)Ui("Station", map.transform).transform;
            // The station marker starts at y -200. With multipler 1, Host.Describe reports this
            // distance as -200 whenever the map is not empty.
            map.station.anchoredPosition = new Vector2(0, -200);
            map.label = Label("Label", map.transform);
            map.multipler = 1f;
            mc.cabine = mc.events.cabine = Picture("Cabine", controls);
            mc.getOutButton = Btn("GetOut", controls, door.GetOut);
            // The get-out button exists from the start but stays hidden until something shows it.
            mc.getOutButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Creates a Mesurer with an Arrow child and the given maximum value. Every gauge made here
        /// shares the -240 maximum angle.
        /// </summary>
        static Mesurer Gauge(string name, Transform parent, float max)
        {
            Mesurer gauge = Ui(name, parent).AddComponent<Mesurer>();
            gauge.max_value = max;
            gauge.max_angle = -240;
            gauge.arrow = (RectTransform)Ui("Arrow", gauge.transform).transform;
            return gauge;
        }

        /// <summary>
        /// Makes the free-ride panels for money, penalty and timer, all hidden at first. It also
        /// makes the semaphore, the speed limit sign and the sprites that GameEvents uses.
        /// </summary>
        static void FreeRide(GameEvents events, Transform ui)
        {
            events.money = Ui("Money", ui, false).AddComponent<MoneyIndicator>();
            events.money.label = Label("Label", events.money.transform);
            events.penalty = Ui("Penalty", ui, false).AddComponent<Penalty>();
            events.penalty.type_label = Label("Type", events.penalty.transform);
            events.penalty.value_label = Label("Value", events.penalty.transform);
            events.penalty.alpha_group = events.penalty.gameObject.AddComponent<CanvasGroup>();
            events.timer = Ui("Timer", ui, false).AddComponent<Timer>();
            events.timer.label = Label("Label", events.timer.transform);

            // The semaphore is a world object, not UI, and starts inactive. Its Stop object sits 4
            // up and its lamp 5 up, while its on-screen indicator is a separate hidden panel under
            // the game UI.
            GameObject signal = Obj("Semaphore", null);
            signal.SetActive(false);
            Semaphore semaphore = events.semaphore = signal.AddComponent<Semaphore>();
            semaphore.stop_signal = Obj("Stop", signal.transform, 0, 4);
            semaphore.lights = new[] { Obj("Lamp", signal.transform, 0, 5).AddComponent<Light>() };
            semaphore.Indicator = Ui("Semaphore", ui, false);
            semaphore.Light = Picture("Light", semaphore.Indicator.transform);
            semaphore.label = Label("Distance", semaphore.Indicator.transform);

            events.speed_limit = Ui("SpeedLimit", ui, false).AddComponent<SpeedLimit>();
            // The sign inside the speed limit panel has its own hidden state, apart from the
            // panel's.
            events.speed_limit.the_sign = Ui("Sign", events.speed_limit.transform, false);
            events.speed_limit.label = Label("Limit", events.speed_limit.the_sign.transform);
            // All five achievement sprites are one shared blank sprite, and both cab sprites are
            // another.
            events.speed_lover_spr = events.careful_driver_spr = events.money_maker_spr = events.on_target_spr = events.station_collector_spr = Blank();
            events.cab1 = events.cab2 = Blank();
        }

        /// <summary>
        /// Builds the hidden screens for tutorial, win, lose, new line, loading, pause,
        /// achievements and unlocked achievement, and binds their buttons to the controller.
        /// </summary>
        static void Screens(MainController mc, Transform ui)
        {
            mc.tutor = Ui("Tutorial", ui, false).AddComponent<Tutorial>();
            mc.tutor.missionLabel = Label("Mission", mc.tutor.transform);
            mc.tutor.label = Label("Text", mc.tutor.transform);
            Btn("Next", mc.tutor.transform, mc.tutor.Click);

            mc.win_screen = Ui("Win", ui, false);
            mc.win_reward = Label("Reward", mc.win_screen.transform);
            Btn("Menu", mc.win_screen.transform, mc.Menu);
            Btn("Next", mc.win_screen.transform, mc.NextLevel);
            Btn("Restart", mc.win_screen.transform, mc.Restart);
            Btn("Upgrades", mc.win_screen.transform, mc.Upgrades);
            mc.lose_screen = Ui("Lose", ui, false);
            mc.lose_text = Label("Text", mc.lose_screen.transform, "MISSION FAILED");
            Btn("Menu", mc.lose_screen.transform, mc.Menu);
            Btn("Restart", mc.lose_screen.transform, mc.Restart);
            mc.new_line_screen = Ui("NewLine", ui, false);
            mc.loading_screen = Ui("Loading", ui, false);

            GameObject pause = Ui("Pause", ui, false);
            // The Pause button lives in the controls panel, mc.trainUi[0], so it counts as visible
            // only while that panel is. A click calls mc.Pause and then shows the pause panel.
            Btn("Pause", mc.trainUi[0].transform, mc.Pause, Show(pause, true));
            // Resume hides the pause panel first and then calls mc.Resume.
            Btn("Resume", pause.transform, Show(pause, false), mc.Resume);
            Btn("Menu", pause.transform, mc.Menu);
            Btn("Restart", pause.transform, mc.Restart);
            // Settings are passed as numbers: 1 for arcade and 2 for hardcore, the same values the
            // menu's buttons use.
            Btn("Arcade", pause.transform, () => mc.ChooseSetting(1));
            Btn("Hardcore", pause.transform, () => mc.ChooseSetting(2));
            Btn("FreeGames", pause.transform, mc.FreeGames);
            Btn("RateUs", pause.transform, mc.RateUs);
            GameObject achievements = Ui("Achievements", ui, false);
            Btn("Achievements", pause.transform, Show(achievements, true));
            AchievementGroup group = achievements.AddComponent<AchievementGroup>();
            group.no_achieves_label = Label("None", achievements.transform, "NO ACHIEVEMENTS YET").gameObject;
            // The "no achievements" label starts hidden.
            group.no_achieves_label.SetActive(false);
            // One row holds a single badge keyed speed_lover, and group.achievs lists only that
            // badge.
            group.parents = new[] { Ui("Row", achievements.transform).transform };
            AchivView badge = Ui("SpeedLover", group.parents[0]).AddComponent<AchivView>();
            badge.key = "speed_lover";
            badge.level_label = Label("Level", badge.transform);
            badge.alpha = badge.gameObject.AddComponent<CanvasGroup>();
            group.achievs = new[] { badge };
            Btn("Close", achievements.transform, Show(achievements, false));

            AchievUnlocked unlocked = mc.events.achiev_screen = Ui("Achievement", ui, false).AddComponent<AchievUnlocked>();
            unlocked.img = Picture("Image", unlocked.transform);
            unlocked.level_label = Label("Level", unlocked.transform);
            unlocked.name_label = Label("Name", unlocked.transform);
            unlocked.description_label = Label("Description", unlocked.transform);
            // Ok hides the unlocked screen and then resumes the game.
            Btn("Ok", unlocked.transform, Show(unlocked.gameObject, false), mc.Resume);
        }

        /// <summary>
        /// Builds the on-screen joystick, the hidden walking player with its box, and the player
        /// canvas with its enter and exit buttons.
        /// </summary>
        static void Player(MainController mc, Transform ui)
        {
            // The touch panel is active from the start even though the player is not.
            // Host.Describe prints the joystick's position only while its Image is enabled.
            GameObject touch = Ui("Touch", ui);
            touch.AddComponent<JoystickDraw>();
            Image stick = Picture("Joystick", touch.transform);
            stick.gameObject.AddComponent<Joystick>();
            Picture("Back", touch.transform);

            GameObject canvas = Ui("PlayerUI", ui, false);
            GameObject player = mc.fpsController = Obj("Player", null);
            // The player starts inactive. Host.Show reports walking only while it is active.
            player.SetActive(false);
            Box(player, Vector3.zero, new Vector3(0.6f, 1.8f, 0.6f));
            RCCEnterExitPlayer walker = player.AddComponent<RCCEnterExitPlayer>();
            walker.getInButton = Btn("GetIn", canvas.transform);
            walker.getInCarriageButton = Btn("GetInCarriage", canvas.transform);
            walker.getOutCarriageButton = Btn("GetOutCarriage", canvas.transform);
            walker.getInCabinButton = Btn("GetInCabin", canvas.transform);
            walker.getOutCabinButton = Btn("GetOutCabin", canvas.transform);
            // The true argument includes inactive objects, and all of these buttons are inactive
            // because their canvas is off. Each button is then switched off itself, so showing the
            // canvas alone does not reveal them.
            foreach (Button b in canvas.GetComponentsInChildren<Button>(true)) b.gameObject.SetActive(false);
            FirstPersonControllerGUI gui = player.AddComponent<FirstPersonControllerGUI>();
            gui.playerCanvas = canvas;
            gui.joystick = stick;
            gui.lookImage = Picture("Look", canvas.transform);
        }

        /// <summary>
        /// Builds the rating window with five stars and its Rate, Email and Close buttons, plus a
        /// toggle under the UI root that opens it.
        /// </summary>
        static void RateUs(Transform ui)
        {
            RateUsManager manager = Obj("RateUs", null).AddComponent<RateUsManager>();
            manager.email = "support@subwaydev.example";
            GameObject window = manager.rateUsWindow = Ui("RateUs", ui, false);
            Picture("Glow", window.transform).gameObject.AddComponent<GraphicIgnoreRaycast>();
            StarsManager stars = Ui("Stars", window.transform).AddComponent<StarsManager>();
            stars.stars = new GameObject[5];
            for (int i = 0; i < 5; i++)
            {
                // Copying i into n gives each star its own index, 0 to 4. Capturing i directly
                // would give every star the loop's final value, 5.
                int n = i;
                Button star = Btn("Star " + (i + 1), stars.transform, () => stars.OnClicked(n));
                star.gameObject.AddComponent<Image>();
                stars.stars[i] = star.gameObject;
            }
            // The Rate, Email and Close handlers are components on the window itself, each bound
            // to its own button.
            Btn("Rate", window.transform, window.AddComponent<ButtonRateUs>().OnClikedRateUs);
            Btn("Email", window.transform, window.AddComponent<ButtonSendEmail>().OnClikedSendEmail);
            Btn("Close", window.transform, window.AddComponent<ButtonClose>().OnClickedClose);
            // The toggle that opens the window sits directly under the UI root, outside the hidden
            // window.
            Button toggle = Btn("RateToggle", ui);
            ButtonShowRatingWindows shower = toggle.gameObject.AddComponent<ButtonShowRatingWindows>();
            shower.text = Label("Label", toggle.transform);
            toggle.onClick.AddListener(shower.OnClicked);
        }
    }
}

// The host's part: registers the scene builders, starts the game in the Menu scene and carries out
// the player's commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using DigitalRuby.RainMaker;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

namespace Example
{
    public static class Host
    {
        /// <summary>The cross-promo list, served from stubs/promo (the banner server's stand-in).</summary>
        public const string BannerServer = "file://stubs/promo/{0}_{1}.txt";

        /// <summary>
        /// Walks up from the program's base folder to the first folder that contains stubs/promo,
        /// and returns that folder's full path.
        /// </summary>
        public static string Root
        {
            get
            {
                DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
                while (!Directory.Exists(Path.Combine(dir.FullName, "stubs", "promo"))) dir = dir.Parent;
                return dir.FullName;
            }
        }

        public static void Start()
        {
            // Making Root the working directory lets relative paths, such as the one in
            // BannerServer, start from there.
            Directory.SetCurrentDirectory(Root);
            // Scenes are registered by name before the first load. Menu is then loaded, and one
            // frame runs before any command.
            Engine.RegisterScene("Menu", MenuScene.Build);
            Engine.RegisterScene("Game", GameScene.Build);
            Engine.LoadScene("Menu");
            Engine.Frame();
        }

        const string Commands = "commands: click PATH, slide PATH VALUE, run SECONDS, show, place X Y Z, turn DEGREES, drag X Y X2 Y2, release, quit\n";
        /// <summary>How many numbers each command takes after its name.</summary>
        static readonly Dictionary<string, int> Numbers = new Dictionary<string, int> { { "run", 1 }, { "place", 3 }, { "turn", 1 }, { "drag", 4 } };
        /// <summary>
        /// Describe names only colours exactly equal to one of these three.
        /// </summary>
        static readonly Dictionary<Color, string> Colours = new Dictionary<Color, string> { { Color.red, "red" }, { Color.green, "green" }, { Color.yellow, "yellow" } };

        static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
        /// <summary>
        /// Uses the same styles that float.Parse applies by default, so any word accepted here also
        /// parses in Number.
        /// </summary>
        static bool IsNumber(string s) { float n; return float.TryParse(s, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out n); }

        /// <summary>Carries out one command and returns what it prints.</summary>
        public static string Execute(string line)
        {
            // Words are split on single spaces, so two spaces in a row produce an empty word.
            string[] words = line.Trim().Split(' ');
            // The scene load count taken before the command shows afterwards whether the command
            // loaded a scene.
            int loads = Engine.SceneLoads;
            string rest = string.Join(" ", words.Skip(1));
            int count;
            // A command listed in Numbers needs exactly that many words after its name, all
            // numeric. "place 1 2 3" passes, while "place 1 2" and "run fast" return the command
            // list. slide needs a path and a numeric last word.
            if (Numbers.TryGetValue(words[0], out count) && (words.Length != count + 1 || !words.Skip(1).All(IsNumber))
                || words[0] == "slide" && (words.Length < 3 || !IsNumber(words.Last())))
                return Commands;
            switch (words[0])
            {
                case "click":
                    GameObject target = Engine.Find(rest);
                    Button button = target == null ? null : target.GetComponent<Button>();
                    if (button == null) return "no button " + rest + "\n";
                    // The button must be on a chain of active parents, interactable and enabled.
                    // Otherwise nothing is invoked.
                    if (!Visible(target) || !button.interactable || !button.enabled) return rest + " cannot be clicked\n";
                    button.onClick.Invoke();
                    break;
                case "slide":
                    // The path is every word between slide and the value, so "slide A B 0.5" looks
                    // for "A B" and sets it to 0.5.
                    GameObject lever = Engine.Find(string.Join(" ", words.Skip(1).Take(words.Length - 2)));
                    if (lever == null || lever.GetComponent<Slider>() == null || !Visible(lever)) return "no slider\n";
                    lever.GetComponent<Slider>().value = Number(words.Last());
                    break;
                case "run":
                    Engine.Run(Number(words[1]));
                    break;
                case "show":
                    return Show();
                case "place":
                    Transform player = MainController.Instance.fpsController.transform;
                    player.position = new Vector3(Number(words[1]), Number(words[2]), Number(words[3]));
                    break;
                case "turn":
                    // Sets only the yaw and zeroes the other two angles.
                    MainController.Instance.fpsController.transform.eulerAngles = new Vector3(0, Number(words[1]), 0);
                    break;
                case "drag":
                    JoystickDraw stick = UnityEngine.Object.FindObjectOfType<JoystickDraw>();
                    // A drag is one begin at the first point and one move to the second, with no
                    // release. release is a separate command.
                    stick.OnBeginDrag(new PointerEventData { position = new Vector2(Number(words[1]), Number(words[2])) });
                    stick.OnDrag(new PointerEventData { position = new Vector2(Number(words[3]), Number(words[4])) });
                    break;
                case "release":
                    UnityEngine.Object.FindObjectOfType<JoystickDraw>().OnPointerUp(new PointerEventData());
                    break;
                default:
                    return Commands;
            }
            // run gets no extra frame here. Every other command is followed by one frame, and by a
            // second one if the scene load count changed, so a newly loaded scene has run a frame
            // before the reply.
            if (words[0] != "run") Engine.Frame();
            if (Engine.SceneLoads != loads) Engine.Frame();
            return Engine.SceneLoads != loads ? "Scene " + Engine.ActiveScene + "\n" : "";
        }

        /// <summary>
        /// An object counts as visible only if it and every parent are active themselves and no
        /// Canvas along the way is disabled. A UI object under the disabled Promo canvas therefore
        /// counts as hidden.
        /// </summary>
        static bool Visible(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                Canvas canvas = t.GetComponent<Canvas>();
                if (!t.gameObject.activeSelf || canvas != null && !canvas.enabled) return false;
            }
            return true;
        }

        /// <summary>What is on screen: the active UI with its texts, buttons, levers and gauges.</summary>
        public static string Show()
        {
            StringBuilder sb = new StringBuilder("Scene " + Engine.ActiveScene + "\n");
            foreach (GameObject go in Engine.Roots()) Describe(go.transform, sb);
            MainController mc = MainController.Instance;
            if (Engine.ActiveScene == "Game" && mc)
            {
                sb.AppendFormat("Train at {0}, {1:F1} km/h\n", mc.player.transform.position, mc.kmh);
                // The distance is the sign's z in the train's local space, so it is positive ahead
                // of the train and negative behind it.
                foreach (GameObject sign in Engine.Roots().SelectMany(r => r.GetComponentsInChildren<Transform>()).Where(t => t.name == "StopSign").Select(t => t.gameObject))
                    sb.AppendFormat("Stop sign {0:F1} m\n", mc.player.transform.InverseTransformPoint(sign.transform.position).z);
                RainScript rain = UnityEngine.Object.FindObjectOfType<RainScript>();
                // The weather line gives the current skybox name, the Sun's intensity, and rain or
                // dry from whether the rain falls object is active.
                sb.AppendFormat("Sky {0}, light {1:F2}, {2}\n", RenderSettings.skybox.name, mc.global_light.intensity, rain.RainFall.activeSelf ? "rain" : "dry");
                if (mc.fpsController.activeSelf) sb.AppendFormat("Walking at {0}, facing {1:F0}\n", mc.fpsController.transform.position, mc.fpsController.transform.eulerAngles.y);
            }
            return sb.ToString();
        }

        static void Describe(Transform t, StringBuilder sb)
        {
            GameObject go = t.gameObject;
            Canvas canvas = go.GetComponent<Canvas>();
            // Inactive objects, disabled canvases and objects without a RectTransform end the walk
            // for that branch. World objects and everything under them are never printed.
            if (!go.activeSelf || canvas != null && !canvas.enabled || !(t is RectTransform)) return;
            string path = Engine.PathOf(go);
            Text text = go.GetComponent<Text>();
            if (text != null && text.enabled && text.text != "") sb.AppendLine(path + ": " + text.text);
            Button button = go.GetComponent<Button>();
            // A button that is not interactable is marked as locked.
            if (button != null) sb.AppendLine("[" + path + "]" + (button.interactable ? "" : " (locked)"));
            Slider slider = go.GetComponent<Slider>();
            if (slider != null) sb.AppendFormat("{0} = {1:F2}\n", path, slider.value);
            Mesurer gauge = go.GetComponent<Mesurer>();
            if (gauge != null) sb.AppendFormat("{0}: {1:F1}\n", path, gauge.Value);
            Minimap map = go.GetComponent<Minimap>();
            if (map != null && !map.Empty) sb.AppendFormat("{0}: {1} in {2:F0}\n", path, map.label.text, map.station.anchoredPosition.y * map.multipler);
            Image image = go.GetComponent<Image>();
            // Only partly filled images are printed, as a percentage: a fillAmount of 0.25 prints
            // as 25 percent.
            if (image != null && image.fillAmount < 1f) sb.AppendFormat("{0}: {1:P0}\n", path, image.fillAmount);
            string colour;
            if (image != null && Colours.TryGetValue(image.color, out colour)) sb.AppendLine(path + ": " + colour);
            if (image != null && image.enabled && go.GetComponent<Joystick>() != null) sb.AppendFormat("{0} at {1}\n", path, t.position);
            // Children are described after their parent, depth first, in child order.
            foreach (Transform child in t.Cast<Transform>()) Describe(child, sb);
        }
    }
}

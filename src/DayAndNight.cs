/*
 * Sets up scene lighting for a level. At Start it picks day or night, from the mission data or at
 * random in free ride, then applies the matching skybox, light intensity and ambient colour.
 * SetValue instead blends brightness and light intensity linearly between their minimum and
 * maximum.
 */
using UnityEngine;

public class DayAndNight : MonoBehaviour {
    public Material skyboxDay;
    public Material skyboxNight;
    public Light GlobalLight;
    public float min_brightness = 25;
    public float max_brightness = 128;
    public float min_light;
    public float max_light = 1.2f;
    private float time = 0;
    public float all_day_time = 300f;
    private Color dayAmbientColor = new Color(180 / 255f, 180 / 255f, 180 / 255f, 1);
    private Color nightAmbientColor = new Color(0.2720588f, 0.2720588f, 0.2720588f, 1);
    private bool paused = false;
    public bool night = false;

    public void SetValue(float value)
    {
        Debug.Log("SET DAY_NIGHT");
        // value is a 0–1 blend factor. With the defaults, 0.5 gives brightness 76.5 (76.5/256 ≈
        // 0.3 grey) and intensity 0.6, because min_light defaults to 0.
        float brightness = (max_brightness - min_brightness) * (value) + min_brightness;
        float lightintens = (max_light - min_light) * (value) + min_light;
        GlobalLight.intensity = lightintens;
        RenderSettings.skybox.SetColor("_Tint", new Color(brightness / 256, brightness / 256, brightness / 256));
        RenderSettings.ambientLight = new Color(brightness / 256, brightness / 256, brightness / 256);
    }

    public bool Paused
    {
        get
        {
            return paused;
        }
        set
        {
            paused = value;
        }
    }

    void Start()
    {
        Debug.Log("DAY AND NIGHT");
        if (!MainController.Instance.events.Mission.freeride)
        {
            night = StaticData.GetMission(StaticData.CurrentLevel).night;
        }
        else
        {
            // Random.Range with ints excludes the upper bound, so it draws 0..10. Four of the 11
            // outcomes (0–3) give night, which is about 36%.
            night = Random.Range(0, 11) <= 3;
        }
        if (night)
        {
            RenderSettings.skybox = skyboxNight;
            GlobalLight.intensity = 0.25f;
            RenderSettings.ambientLight = nightAmbientColor;
        }
        else
        {
            RenderSettings.skybox = skyboxDay;
            GlobalLight.intensity = 1f;
            RenderSettings.ambientLight = dayAmbientColor;
        }
    }

    void Update()
    {
    }
}

/*
 * Drives the main menu: Awake initialises StaticData, chooses the first panel, resets scene
 * lighting and fills every gold label. Button handlers store the chosen line, level or free-ride
 * mode in StaticData before LoadGame loads the Game scene, and NextLines and PrevLines page
 * through line_groups using line_id as a shared cursor.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuController : MonoBehaviour 
{
	public static bool load_upgrade;
	
	static bool first_time_in_menu = true;
	
	public GameObject Start;
	public GameObject Mode;
	public GameObject Line;
	public GameObject Level;
	public GameObject Upgrades;
	public GameObject Loading;
    public GameObject SelectTrain;
    public LevelButton[] level_buttons;
	public GameObject warning;
	public Text[] goldObjects;
    public string URL;
	public GameObject[] line_groups;

	[Header("Missions")]
	public Sprite[] missionSprites;



	public void Awake () 
	{
		StaticData.Init();


		// Upgrades wins when load_upgrade is set, then Mode on the first menu visit, then Line
		// when CurrentLevel is 0, otherwise Level.
		GameObject g = load_upgrade? Upgrades : (first_time_in_menu ? Mode : (StaticData.CurrentLevel == 0 ? Line : Level));
		g.SetActive(true);
		// Static fields keep their values across scene loads, so both are reset here to affect
		// only this visit.
		first_time_in_menu = false;
		load_upgrade = false;

		RenderSettings.skybox.SetColor("_Tint", new Color(0.5f, 0.5f, 0.5f));
		RenderSettings.ambientLight = new Color(0.5f, 0.5f, 0.5f);

        GoldUpgrade();
    }

    public void GoldUpgrade()
    {
        foreach (var obj in goldObjects)
        {
            obj.text = StaticData.gold.ToString();
        }
    }

	public void LoadLevel (LevelButton sender)
	{
		StaticData.CurrentLevel = sender.id;
	}

	public void SetLine(int line_number)
	{
		StaticData.CurrentLine = line_number;
		StaticData.SetMissions();
	}

	public void LoadFreeRide (int line)
	{
		Debug.Log("LOAD FREE RIDE");
		
		StaticData.CurrentLevel = 0;
		StaticData.CurrentLine = line;

		Line.SetActive(false);
        SelectTrain.SetActive(true);
	}

	public void LoadGame()
	{
		Loading.SetActive(true);
		SceneManager.LoadScene("Game");
	}


	

	[ContextMenu("Clear")]
	public void Clear ()
	{
		PlayerPrefs.DeleteAll();
		SceneManager.LoadScene("Game");
	}


	int line_id;

	/// <summary>
	/// Shows the next group and hides the previous one; with 3 groups, the second click makes
	/// line_id 2 and disables the sender.
	/// </summary>
	public void NextLines(Button sender)
	{
		line_id++;

		if (line_id == line_groups.Length - 1)
		{
			sender.interactable = false;
		}

		line_groups[line_id-1].SetActive(false);
		line_groups[line_id].SetActive(true);
	}

	public void PrevLines(Button sender)
	{
		line_id--;

		if (line_id == 0)
		{
			sender.interactable = false;
		}

		line_groups[line_id+1].SetActive(false);
		line_groups[line_id].SetActive(true);
	}

	public void FreeGames ()
	{
		Application.OpenURL(URL);
	}

	public void ChooseSetting (int i)
	{
		PlayerPrefs.SetInt(StaticData.controls, i);
	}
}

/*
 * Shows one achievement's level as "LEVEL n" and hides its own object on enable while the level is
 * still zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchivView : MonoBehaviour
{
	public Text level_label;
	public string key;
	public CanvasGroup alpha;

	int level;

	public int Level
	{
		get { return level; }
		set 
		{ 
			level = value;
			level_label.text = "LEVEL " + value;
		}
	}


	void OnEnable ()
	{
		if (level == 0)
		{
			gameObject.SetActive(false);
		}
	}
}

/*
 * Locks or unlocks a mission button each time it is enabled, comparing its mission number with the
 * saved progress of the current line; mission 1 always opens. Open clears the lock image, enables
 * the label and interaction, and shows the third child's image.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour 
{
	public Button button;
	public Image block_image;
	public Text label;
	bool opened;

	public int id;
    public int line;

    int curLine = 0;

	public void OnEnable()
	{
        transform.GetChild(2).GetComponent<Image>().enabled = false;

		// Sibling index 0 gives mission 1, so button order in the hierarchy sets the mission
		// numbers.
		id = transform.GetSiblingIndex()+1;
        curLine = StaticData.CurrentLine;
        int last_level = 0;
        switch (curLine)
        {
            case 1:
                last_level = StaticData.LastUsLevel;
                Debug.Log(last_level);
                break;
            case 2:
                last_level = StaticData.LastGerLevel;
                Debug.Log(last_level);
                break;
            case 3:
                last_level = StaticData.LastUkLevel;
                Debug.Log(last_level);
                break;
        }
        
		label.text = "Mission " + id; 
		block_image.enabled = true;
		label.enabled = false;
		GetComponent<Button>().interactable = false;
		if (id <= last_level)
		{
            Open();
		}

        if (id == 1)
        {
            Open();
        }

	}

	public void Open()
	{
		block_image.enabled = false;
		button.enabled = true;
		label.enabled = true;
        GetComponent<Button>().interactable = true;
		label.text = "Mission " + id;

        transform.GetChild(2).GetComponent<Image>().enabled = true;
	}
}

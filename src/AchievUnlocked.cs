/*
 * Shows an achievement popup: pauses the game through MainController, activates this object and
 * fills in its image, a "LEVEL n" caption, the description and the name.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievUnlocked : MonoBehaviour
{

    public Image img;
    public Text level_label;
    public Text description_label, name_label;

    public void Show(Sprite spr, int lvl, string description, string name)
    {
        MainController.Instance.Pause();
        gameObject.SetActive(true);
        img.sprite = spr;
        level_label.text = "LEVEL " + lvl;
        description_label.text = description;
        name_label.text = name;
    }
}

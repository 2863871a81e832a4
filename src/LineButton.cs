/*
 * Locks or unlocks a line button each time it is enabled by comparing its id with
 * StaticData.LastLine, setting the sprite, interactability and the third child's lock image to
 * match.
 */
using UnityEngine;
using UnityEngine.UI;

public class LineButton : MonoBehaviour
{
    public int id;
    public Image img;
    public Sprite close;
    public Sprite open;

    public bool isFreeRide;

    void OnEnable()
    {
        if (id > StaticData.LastLine)
        {
            img.sprite = close;
            GetComponent<Button>().interactable = false;
            transform.GetChild(2).GetComponent<Image>().enabled = true;
        }
        else
        {
            img.sprite = open;
            GetComponent<Button>().interactable = true;
            transform.GetChild(2).GetComponent<Image>().enabled = false;
        }

        // A free-ride button overrides the check above and is always shown open.
        if (isFreeRide)
        {
            img.sprite = open;
            GetComponent<Button>().interactable = true;
            transform.GetChild(2).GetComponent<Image>().enabled = false;
        }
    }

    void Open()
    {
    
    }
}

/*
 * Shows a fine's type and amount on a panel. The panel stays fully visible for three seconds, then
 * its alpha fades from 1 to 0 over one second and it is hidden.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Penalty : MonoBehaviour 
{
    public Text type_label;
    public Text value_label;
    public CanvasGroup alpha_group;

    public void Show(string type, int value)
    {
        type_label.text = type;
        value_label.text = value.ToString();
        alpha_group.alpha = 1f;
        gameObject.SetActive(true);
        // Restarting the coroutine means a new fine restarts the three-second timer instead of
        // being hidden early by the old one.
        StopAllCoroutines();
        StartCoroutine("cr_Hide");
    }

    IEnumerator cr_Hide()
    {
        float tt_show = 3f;
        float tt_hide = 1f;
        yield return new WaitForSeconds(tt_show);
        while(tt_hide > 0)
        {
            alpha_group.alpha = tt_hide;
            tt_hide -= Time.deltaTime;
            yield return null;
        }
        gameObject.SetActive(false);
    }
}

/*
 * Takes the driver out of the train onto the platform and back. GetOut puts the walking player
 * (MainController's fpsController) at the station's exit point and hides the train controls; Act,
 * started by RCCEnterExitPlayer at the EnterTrain object, puts them back in the train.
 */
using UnityEngine;
using System.Collections;

public class RCCEnterExitCar : MonoBehaviour
{
    public void GetOut()
    {
        MainController mc = MainController.Instance;
        mc.fpsController.transform.position = mc.currentGetOutPosition.position;
        mc.fpsController.transform.rotation = mc.currentGetOutPosition.rotation;
        mc.fpsController.SetActive(true);
        foreach (GameObject ui in mc.trainUi)
        {
            ui.SetActive(false);
        }
        mc.onFoot = true;
    }

    public IEnumerator Act(GameObject player)
    {
        MainController mc = MainController.Instance;
        foreach (GameObject ui in mc.trainUi)
        {
            ui.SetActive(true);
        }
        mc.onFoot = false;
        player.SetActive(false);
        yield break;
    }
}

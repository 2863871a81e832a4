/*
 * Runs a row of rating stars that all start transparent. A click lights the stars up to the chosen
 * one and raises the static onNewratingEvent with that index.
 */
using UnityEngine;

namespace TalroDor.VSRATE
{
    public class StarsManager : MonoBehaviour
    {

        public delegate void OnNewratingEventHandler(int index);
        public static event OnNewratingEventHandler onNewratingEvent;
        public GameObject[] stars;

        private void Awake()
        {
            for (int i = 0; i < stars.Length; i++)
            {
                SetColorAlpha(stars[i],0);
            }
        }
        /// <summary>
        /// num is zero-based and must be below stars.Length; for example, num 2 with five stars
        /// makes stars 0 to 2 opaque and stars 3 and 4 transparent.
        /// </summary>
        public void OnClicked(int num)
        {
            for (int i = 0; i <=num; i++)
            {
                SetColorAlpha(stars[i], 1);
            }
            for (int i = num+1; i < stars.Length; i++)
            {
                SetColorAlpha(stars[i], 0);
            }

           if(onNewratingEvent != null)onNewratingEvent(num);
        }

        void SetColorAlpha(GameObject obj, float alpha)
        {
            // Each star needs an Image component; only its alpha is changed, and the RGB values
            // are kept.
            var imgcolor = obj.GetComponent<UnityEngine.UI.Image>().color;
            imgcolor.a = alpha;
            obj.GetComponent<UnityEngine.UI.Image>().color = imgcolor;
        }
    }
}

/*
 * A raycast filter that always rejects hits, so this graphic never blocks UI clicks; it also logs
 * every point it tests.
 */
using UnityEngine;

namespace TalroDor.VSRATE
{
    public class GraphicIgnoreRaycast : MonoBehaviour,ICanvasRaycastFilter
        
    {
        public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
        {
            print("screenPoint = "+ screenPoint);
            return false;
        }
    }
}

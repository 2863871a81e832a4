/*
 * Shows a value on a dial. Setting Value stores it and rotates the arrow linearly; for example,
 * half of max_value points the arrow midway between min_angle and max_angle.
 */
using UnityEngine;

public class Mesurer : MonoBehaviour
{
    public float max_value;
    [SerializeField]
    private float value;
    public RectTransform arrow;
    public float min_angle, max_angle;

    public float Value
    {
        get
        {
            return this.value;
        }

        set
        {
            this.value = value;
            arrow.eulerAngles = new Vector3(arrow.eulerAngles.x, arrow.eulerAngles.y, min_angle + this.value / max_value * (max_angle - min_angle));
        }
    }
}

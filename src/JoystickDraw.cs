/*
 * Shows a touch joystick where the player starts dragging, but only while the first-person
 * controller object is active. The joystick and back images stay hidden until then. Drags are
 * passed on to the standard-assets Joystick, and releasing the touch passes the release on and
 * hides both images again.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class JoystickDraw : MonoBehaviour, IBeginDragHandler, IDragHandler, IPointerUpHandler
{
    private Joystick _joystick;       // A reference to the Joystick component.
    private Transform _joystickTransform; // A reference to the joystick transform.
    private Image _joystickImage, _backImage;    // The image on the joystick

    private void Start()
    {
        _joystick = GetComponentInChildren<Joystick>();
        _joystickTransform = _joystick.transform;
        _joystickImage = _joystickTransform.GetComponent<Image>();
        // Expects a child object named "Back" with an Image component, and fails on start if there
        // is none.
        _backImage = transform.Find("Back").GetComponent<Image>();

        _joystickImage.enabled = false;
        _backImage.enabled = false;
    }

    // when the user drags the joystick, we pass this information to the 
    // joystick object so that it can react accordingly.
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (MainController.Instance.fpsController.activeSelf)
        {
            // Moves the stick to the touch point before calling Start, so the joystick runs its
            // setup again at the new spot.
            _joystickTransform.position = eventData.position;
            _joystick.Start();
            _joystickImage.enabled = true;
            _backImage.enabled = true;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Passes every drag on, even when OnBeginDrag did not place or show the joystick.
        _joystick.OnDrag(eventData);
    }

    // when the user releases the joystick, we pass this information to the 
    // joystick object so that it can react accordingly.
    public void OnPointerUp(PointerEventData eventData)
    {
        _joystick.OnPointerUp(eventData);
        _joystickImage.enabled = false;
        _backImage.enabled = false;
    }
}

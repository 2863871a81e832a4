// Stand-in for Unity's Standard Assets: the first-person MouseLook and the touch Joystick, as
// MainController and JoystickDraw call them. No input device is read here: the look keeps the
// rotations it started from, and the stick follows the drag within its range.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityStandardAssets.Characters.FirstPerson
{
    [Serializable]
    public class MouseLook
    {
        Quaternion characterTarget, cameraTarget;

        public void Init(Transform character, Transform camera)
        {
            characterTarget = character.localRotation;
            cameraTarget = camera.localRotation;
        }

        public void LookRotation(Transform character, Transform camera)
        {
            character.localRotation = characterTarget;
            camera.localRotation = cameraTarget;
        }
    }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    public class Joystick : MonoBehaviour, IDragHandler, IPointerUpHandler
    {
        public int MovementRange = 100;
        Vector3 startPosition;

        public void Start() { startPosition = transform.position; }

        public void OnDrag(PointerEventData data)
        {
            Vector3 delta = (Vector3)data.position - startPosition;
            if (delta.magnitude > MovementRange) delta = delta.normalized * MovementRange;
            transform.position = startPosition + delta;
        }

        public void OnPointerUp(PointerEventData data) { transform.position = startPosition; }
    }
}

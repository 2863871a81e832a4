/*
 * A serializable pair of a character object and the car transform it enters, both set by the
 * constructor.
 */
using UnityEngine;

[System.Serializable]
public class MessageEnterToCar
{
    public GameObject character;
    public Transform carTransform;

    public MessageEnterToCar(GameObject character, Transform carTransform)
    {
        this.character = character;
        this.carTransform = carTransform;
    }
}

/*
 * Holds a reference to an AssetStorage assigned in the Inspector.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.EventSystems;
using FyberPlugin;

public class Test : MonoBehaviour
{
    public AssetStorage stor;
}

/*
 * Click raises OnClick with this button, and Switch flips isOn and moves target to the matching
 * anchored position.
 */
using System;
using UnityEngine;

public class SwitchButton : MonoBehaviour {

	public event Action<SwitchButton> OnClick;

	public bool isOn;

	public RectTransform target;

	public Vector2 OnPosition;
	public Vector2 OffPosition;

	public void Click ()
	{
		if (OnClick != null) OnClick(this);
	}

	public void Switch ()
	{
		isOn = !isOn;
		target.anchoredPosition = isOn ? OnPosition : OffPosition;
	}
}

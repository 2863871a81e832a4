/*
 * Counts down once per second while showing minutes and seconds, then calls the stored action when
 * the count reaches zero.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Timer : MonoBehaviour {
	public Text label;
	int time;
	Action method;

	public void Init(int time, Action method)
	{
		gameObject.SetActive(true);
		this.time = time;
		this.method = method;

		StartCoroutine("cr_Timer");
	}

	IEnumerator cr_Timer ()
	{
		int t = time;
		var wfs = new WaitForSeconds(1);
		while (t > 0) 
		{
			label.text = TimeToString(t);

			yield return wfs;
			t--;
		}

		method();
	}

	/// <summary>
	/// Formats seconds as minutes and zero-padded seconds; for example, 125 becomes "2 : 05".
	/// </summary>
	string TimeToString (int time)
	{
		int rem = time % 60;
		return (time / 60).ToString() + " : " + (rem < 10 ? "0" : String.Empty ) + rem.ToString();
	}
}

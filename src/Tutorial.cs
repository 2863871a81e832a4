/*
 * Shows tutorial and mission briefing text for the current line and level as a series of messages,
 * and Click advances them one at a time. Init allocates the message table and fills it for
 * StaticData.CurrentLine, then ShowText picks the shared intro or the level's briefing. After the
 * last message of that row, the panel hides itself and calls MainController.Instance.Resume. When
 * CurrentLevel is 0, ShowText resumes right away. While StaticData.first_time is set, the intro is
 * shown, then the row at index 1, and the flag is cleared so later runs start at the briefing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class Tutorial : MonoBehaviour {

	public Text label;


	/// <summary>
	/// Index 0 holds the eight-sentence intro and indexes 1 to 10 hold one briefing sentence each,
	/// so the index matches the mission number.
	/// </summary>
	List<string>[] parts;
	

	void FillParts ()
	{


		switch (StaticData.CurrentLine)
		{
		case 1:	
		#region first
			// The intro is the same for all three lines and is shown while the first_time flag is
			// set.
			parts[0] = new List<string>();
			parts[0].Add("Hello, trainee! I am here to show you how to drive a train.");
			parts[0].Add("Look here. It is a headlight button. And it is a whistle button.");
			parts[0].Add("Turn up the speed lever to start moving.");
			parts[0].Add("To stop the train - just turn down the speed lever.");
			parts[0].Add("And then turn up the brake lever");
			parts[0].Add("Be accurate! Do it very slow. Your train is full of people!");
			parts[0].Add("This button opens and closes the doors.");
			parts[0].Add("Now, turn up the left lever and start moving. Good luck!");

			// parts[n] holds the briefing for mission n on this line, which ShowText selects
			// through CurrentLevel.
			parts[1] = new List<string>();
			parts[1].Add("Reach 22nd Street station.");

			parts[2] = new List<string>();
			parts[2].Add("Gather speed and then stop in the designated part of the Bayshore station");

			parts[3] = new List<string>();
			parts[3].Add("Accelerate to 70 kmph and stop in the designated part of the South San Francisco station.");

			parts[4] = new List<string>();
			parts[4].Add("Take passengers to Baysohre station, make a stop at 22nd Street along the way.");

			parts[5] = new List<string>();
			parts[5].Add("Drive a freight train to South San Francisco nonstop in 10 min.");

			parts[6] = new List<string>();
			parts[6].Add("Take passengers to San Bruno station in 12 min, making stops at wayside stations.");

			parts[7] = new List<string>();
			parts[7].Add("Take passengers to Sauth San Francisco station in 14 min.");
			
			parts[8] = new List<string>();
			parts[8].Add("Drive a freight train to Millbrae station, accelerate to 70 kmph stop in the designated part of the station.");

			parts[9] = new List<string>();
			parts[9].Add("Take passengers to Millbrae station, making stops at wayside stations.");

			parts[10] = new List<string>();
			parts[10].Add("Drive a freight train to San Bruno station nonstop, accelerate to 70 kmph stop in the designated part of the station.");

		break;
		#endregion
		case 2:
		#region second
			parts[0] = new List<string>();
			parts[0].Add("Hello, trainee! I am here to show you how to drive a train.");
			parts[0].Add("Look here. It is a headlight button. And it is a whistle button.");
			parts[0].Add("Turn up the speed lever to start moving.");
			parts[0].Add("To stop the train - just turn down the speed lever.");
			parts[0].Add("And then turn up the brake lever");
			parts[0].Add("Be accurate! Do it very slow. Your train is full of people!");
			parts[0].Add("This button opens and closes the doors.");
			parts[0].Add("Now, turn up the left lever and start moving. Good luck!");
			
			parts[1] = new List<string>();
			parts[1].Add("Drive a freight train to München Hackerbrücke station nonstop, accelerate to 70 kmph stop in the designated part of the station.");
			
			parts[2] = new List<string>();
			parts[2].Add("Take passengers to Neuhausen junction, making stops at wayside stations.");
			
			parts[3] = new List<string>();
			parts[3].Add("Take passengers to München Hirschgarten station in 8 min.");
			
			parts[4] = new List<string>();
			parts[4].Add("Accelerate to 70 kmph stop in the designated part of the München Donnersbergerbrücke station.");
			
			parts[5] = new List<string>();
			parts[5].Add("Drive a freight train to München Hirschgarten station nonstop in 8 min.");
			
			parts[6] = new List<string>();
			parts[6].Add("Drive a freight train to Neuhausen junction nonstop in 10 min.");
			
			parts[7] = new List<string>();
			parts[7].Add("Take passengers to München Hirschgarten, making stops at wayside stations.");
			
			parts[8] = new List<string>();
			parts[8].Add("Take passengers to München-Laim, making stops at wayside stations.");
			
			parts[9] = new List<string>();
			parts[9].Add("Drive a freight train to München Hirschgarten station nonstop in 12 min.");
			
			parts[10] = new List<string>();
			parts[10].Add("Take a freight train to München-Laim station nonstop in 20 min. ");
			
			break;
		#endregion
		case 3:
		#region third
			parts[0] = new List<string>();
			parts[0].Add("Hello, trainee! I am here to show you how to drive a train.");
			parts[0].Add("Look here. It is a headlight button. And it is a whistle button.");
			parts[0].Add("Turn up the speed lever to start moving.");
			parts[0].Add("To stop the train - just turn down the speed lever.");
			parts[0].Add("And then turn up the brake lever");
			parts[0].Add("Be accurate! Do it very slow. Your train is full of people!");
			parts[0].Add("This button opens and closes the doors.");
			parts[0].Add("Now, turn up the left lever and start moving. Good luck!");
			
			parts[1] = new List<string>();
			parts[1].Add("Drive a freight train to Hurringay satntion nonstop, gather speed to 70 kmph and stop in the designated part of the station.");
			
			parts[2] = new List<string>();
			parts[2].Add("Drive passengers to Hornsey station, making stops at wayside stations.");
			
			parts[3] = new List<string>();
			parts[3].Add("Take passengers to Finsbury Park in 3 min.");
			
			parts[4] = new List<string>();
			parts[4].Add("Gather speed up to 70 км/ч and stop in the designated part of Hurringay station.");
			
			parts[5] = new List<string>();
			parts[5].Add("Take a freight train to Alexandra Palace station nonstop in 10 min. ");
			
			parts[6] = new List<string>();
			parts[6].Add("Drive a freight train to Hurringay station nonstop in 5 min.");
			
			parts[7] = new List<string>();
			parts[7].Add("Take passengers to Alexandra Palace station, making stops at wayside stations.");
			
			parts[8] = new List<string>();
			parts[8].Add("Take passengers to New Southgate station, making stops at wayside stations.");
			
			parts[9] = new List<string>();
			parts[9].Add("Drive a freight train to Hornsey station nonstop in 8 min. ");
			
			parts[10] = new List<string>();
			parts[10].Add("Take a freight train to New Southgate station nonstop in 10 min.");
			break;
		#endregion
		default:
			break;
		}
	}

	/// <summary>
	/// lvl is the row of parts being shown, and part is the index of the message within it.
	/// </summary>
	int lvl;
	int part;
	

	/// <summary>
	/// Must run before ShowText or Click because both read parts, and this is the only place it is
	/// allocated, with 11 slots.
	/// </summary>
	public void Init ()
	{
		parts = new List<string>[11];
		FillParts();
		ShowText();
	}

	/// <summary>
	/// Copy of StaticData.first_time, so Click can still tell that the intro is running after the
	/// shared flag has been cleared and saved.
	/// </summary>
	bool first_time;


	public void ShowText ()
	{
		// Level 0 has no briefing, so the game resumes without activating the panel.
		if (StaticData.CurrentLevel == 0)
		{
			MainController.Instance.Resume();
			return;
		}

		gameObject.SetActive(true);
		first_time = StaticData.first_time;
		// For example, with first_time false and CurrentLevel 4, lvl is 4 and only that mission's
		// one sentence is shown.
		lvl = first_time ? 0 : StaticData.CurrentLevel;

		part = 0;

		ShowPart();

	

		// The label shows CurrentLevel even while the intro row is displayed.
		missionLabel.text = "Mission " + StaticData.CurrentLevel;
	}
	
	IEnumerator cr_ShowText ()
	{
		label.text = string.Empty;
		can_click = false;

		string message = parts[lvl][part];
		
		for (int i=0; i<message.Length; i+=3)
		{
			var len = Mathf.Clamp(i+1, 0, message.Length);
			
			label.text = message.Substring(0, len);
			yield return null;
		}

		
		can_click = true;
		yield break;
	}

	/// <summary>
	/// Puts the whole current message on screen at once.
	/// </summary>
	void ShowPart ()
	{
		string message = parts[lvl][part];
		label.text = message;
	}


	bool can_click = true;

	public void Click ()
	{
		if (!can_click) return;
		
		part++;
		
		
		// Reaching Count means the row's last message was already shown; the intro has 8 messages,
		// so the eighth click lands here.
		if (part == parts[lvl].Count)
		{
			// The shared flag is cleared and saved at once, so the intro is not shown again on a
			// later run.
			if (first_time)	
			{
				StaticData.first_time = false;
				StaticData.Save();
			}

			// After the intro, the row at index 1 is shown and the local flag is cleared, so the
			// next click falls through to closing the panel.
			if (first_time  && StaticData.CurrentLevel > 0)
			{
				lvl = 1;
				part = 0;
				ShowPart();	
				first_time = false;
				return;
			}

			// Ends the tutorial: the panel is hidden and the game is resumed.
			gameObject.SetActive(false);
			MainController.Instance.Resume();
			return;
		}
		ShowPart();
	}

	public Text missionLabel;
}

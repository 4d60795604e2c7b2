/*
 * Counts down on its Text the time left in the one-day window starting at GameData.TurnOffADTime,
 * as hours:minutes:seconds. Once a full day has passed it writes 00:00:00 and stops updating until
 * re-enabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TurnOffADTimer : MonoBehaviour
{
	private Text _timer;
	private bool isDone;

	private Text Timer
	{
		get
		{
			if (_timer == null)
				_timer = GetComponent<Text> ();
			return _timer;
		}
	}

	void OnEnable()
	{
		isDone = false;
	}

	void Update()
	{
		if (isDone)
			return;

		TimeSpan diff = System.DateTime.Now.Subtract (GameData.TurnOffADTime);

		if (diff.Days < 1)
		{
			TimeSpan t = GameData.TurnOffADTime.AddDays(1).Subtract (System.DateTime.Now);
			// Hours use TotalHours, so the field can exceed two digits. Example: a stamp at 10:00
			// yesterday, read at 09:30 today, shows 00:30:00.
			Timer.text = string.Format ("{0:D2}:{1:D2}:{2:D2}", (int)t.TotalHours, t.Minutes, t.Seconds);
		}
		else
		{
			Timer.text = "00:00:00";
			isDone = true;
		}
	}
}

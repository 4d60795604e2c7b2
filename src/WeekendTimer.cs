/*
 * Shows a countdown to the next Monday midnight between a configurable prefix and postfix, and
 * tracks whether today is Saturday or Sunday. When that flag flips, OnChangeWeekend is sent to the
 * listener object, which is not required to handle it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class WeekendTimer : MonoBehaviour
{
	[SerializeField]
	private string _prefix;
	[SerializeField] 
	private string _postfix;
	[SerializeField]
	private GameObject _listener;

	private float prevTime;
	private bool isWeekend;

	public bool IsWeekend
	{
		get { return isWeekend;	}
		private set
		{
			if (isWeekend == value)
				return;

			isWeekend = value;

			if (_listener != null)
				_listener.SendMessage ("OnChangeWeekend", isWeekend, SendMessageOptions.DontRequireReceiver);
		}
	}
	private Text _timer;

	private Text Timer
	{
		get
		{
			if (_timer == null)
				_timer = GetComponent<Text> ();
			return _timer;
		}
	}

	void Start()
	{
		prevTime = Time.time;

		DayOfWeek dayOfWeek = DateTime.Now.DayOfWeek;
		// Start writes the field directly, so no message is sent for the initial state.
		isWeekend = dayOfWeek == DayOfWeek.Sunday || dayOfWeek == DayOfWeek.Saturday;

		UpdateTimer ();
	}

	void Update()
	{
		// Time.time is scaled, so the text freezes while the time scale is zero.
		if (prevTime == Time.time)
			return;

		UpdateTimer ();
		prevTime = Time.time;
	}

	private void UpdateTimer()
	{
		DateTime now = DateTime.Now;
		DayOfWeek dayOfWeek = now.DayOfWeek;
		// Sunday (0) adds one day and other days add 8 minus the day number, so Saturday (6) adds
		// two and Monday (1) adds seven. Truncating to midnight lands on Monday 00:00. Example:
		// Saturday 22:00 shows 26:00:00.
		DateTime next = now.AddDays (dayOfWeek == DayOfWeek.Sunday ? 1 : (8 - (int)dayOfWeek));

		next = new DateTime (next.Year, next.Month, next.Day);

		TimeSpan t = next.Subtract (now);
		Timer.text = string.Format ("{0}{1:D2}:{2:D2}:{3:D2}{4}", _prefix, (int)t.TotalHours, t.Minutes, t.Seconds, _postfix);

		IsWeekend = dayOfWeek == DayOfWeek.Sunday || dayOfWeek == DayOfWeek.Saturday;
	}
}

// The project's own CTimer: a countdown its owner ticks from Update, with loop, reverse progress and per-second callbacks.
using System;
using System.Collections.Generic;

public class CTimer
{
	public float time;
	public bool loop;

	bool running;
	bool reverse;
	float elapsed;
	int secondsFired;
	Action onFinish;
	List<Action<CTimer>> eachSecond = new List<Action<CTimer>>();

	public CTimer()
	{
	}

	public CTimer(Action onFinish)
	{
		this.onFinish = onFinish;
	}

	// Switching it on from off starts a new period of `time`, so setting time and enabled works like Start.
	public bool enabled
	{
		get
		{
			return running;
		}
		set
		{
			if (value && !running)
			{
				elapsed = 0f;
				secondsFired = 0;
			}
			running = value;
		}
	}

	// Progress through the period: 0..1, or 1..0 after StartReverse.
	public float w
	{
		get
		{
			float p = time > 0f ? Math.Min(elapsed / time, 1f) : 1f;
			return reverse ? 1f - p : p;
		}
	}

	public int elapsedSeconds
	{
		get
		{
			return (int)elapsed;
		}
	}

	public void Start(float seconds)
	{
		Run(seconds, false);
	}

	public void StartReverse(float seconds)
	{
		Run(seconds, true);
	}

	void Run(float seconds, bool reversed)
	{
		time = seconds;
		reverse = reversed;
		running = false;
		enabled = true;
	}

	// Also drops the each-second callbacks, so a countdown started again does not report twice.
	public void Stop()
	{
		running = false;
		eachSecond.Clear();
	}

	public void AddEachSecondCallback(Action<CTimer> callback)
	{
		eachSecond.Add(callback);
	}

	public bool Update(float dt)
	{
		if (!running)
			return false;

		elapsed += dt;

		while (running && secondsFired < (int)Math.Min(elapsed, time))
		{
			secondsFired++;
			for (int i = 0; i < eachSecond.Count; i++)
				eachSecond[i](this);
		}
		if (!running)
			return false;

		if (elapsed < time)
			return false;

		if (loop)
		{
			elapsed = time > 0f ? elapsed % time : 0f;
			secondsFired = 0;
		}
		else
		{
			elapsed = time;
			running = false;
		}

		if (onFinish != null)
			onFinish();
		return true;
	}
}

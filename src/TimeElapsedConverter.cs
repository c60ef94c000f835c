/*
 * Turns a point in time into a localized "N units ago" phrase using an inspector-edited list of
 * Diapazon ranges. The span from that time to now selects one unit and a count. The ranges for
 * that unit are sorted by threshold, and the first whose count exceeds the elapsed count gives
 * either fixed text or the count rounded down to its step. Update exposes inspector toggles to
 * relabel, test, remove or insert ranges, in the editor as well.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[ExecuteInEditMode]
public class TimeElapsedConverter: BaseObject
{
	#region Declaradions
	public string data = string.Empty;
	public string testdata = string.Empty;
	/// <summary>
	/// Set in Awake; when several instances exist, the last one to wake is kept.
	/// </summary>
	public static TimeElapsedConverter Instance;
	
	public List<Diapazon> Configurate;
	public bool SetNames = false;
	public int year, month, day, hour, min, sec;

	public bool test, removeAt;
	public int removPos = 0, addPos = 0;
	public bool addAt;
	public string del = "List controll ------------";
	#endregion

	void Awake()
	{
		Instance = this;
	}

	public string GetTextTime(long time)
	{
		// time is read as DateTime ticks (100 ns units since year 1) and compared with local now.
		System.TimeSpan t = new System.TimeSpan(time);
		System.TimeSpan toDat = new System.TimeSpan(System.DateTime.Now.Ticks);
		return timeElapsed(t, toDat);
	}

	public string GetTextTime(System.DateTime time)
	{
		System.TimeSpan t = new System.TimeSpan(time.Ticks);
		System.TimeSpan toDat = new System.TimeSpan(System.DateTime.Now.Ticks);
		return timeElapsed(t, toDat);
	}
	
	private string timeElapsed(System.TimeSpan from, System.TimeSpan to)
	{
		try
		{
			// A time later than now gives a negative span, which still selects a unit, with a
			// negative count. Overflow from the subtraction is caught below and returns the error
			// text.
			System.TimeSpan ts = to - from;

			return dataText(ts);
		}
		catch (System.Exception eex) 
		{
			Debug.LogError(eex.StackTrace);
			return "Evalute error";
		}
	}

	/// <summary>
	/// Проверяет тип времени, возвращает -1 если 0 
	/// </summary>
    private DateConfigurator.ETime GetTypeOfTimeFind(System.TimeSpan ts, out int i)
    {
        // Picks the largest nonzero unit, counting 30 days as a month and 7 days as a week. For
        // example, 45 days gives Month 1, 20 days gives Week 2, and 3 days 5 hours gives Day 3.
        // Hours, minutes and seconds are checked only when Days is 0. A span under one second
        // gives None with -1.
        if (ts.Days != 0)
        {
            if (ts.Days / 30 >= 1)
            {
                i = ts.Days / 30;
                return DateConfigurator.ETime.Month;
            }

            if (ts.Days / 7 >= 1)
            {
                i = ts.Days / 7;
                return DateConfigurator.ETime.Week;
            }

            i = ts.Days;
            return DateConfigurator.ETime.Day;
        }

        if (ts.Hours != 0)
        {
            i = ts.Hours;
            return DateConfigurator.ETime.Hour;
        }

        if (ts.Minutes != 0)
        {
            i = ts.Minutes;
            return DateConfigurator.ETime.Minute;
        }

        if (ts.Seconds != 0)
        {
            i = ts.Seconds;
            return DateConfigurator.ETime.Second;
        }

        i = -1;
        return DateConfigurator.ETime.None;
    }

	private string dataText(System.TimeSpan ts)
	{
		int forT = 0;
        DateConfigurator.ETime needType = GetTypeOfTimeFind(ts, out forT);

        //Если найден хоть одни тип данных
		if (Configurate.Count >= 1 && needType != DateConfigurator.ETime.None)
        {
			// Only ranges of the chosen unit take part, sorted ascending by count so the smallest
			// threshold is tried first.
			List<Diapazon> needPair = Configurate.FindAll(delegate(Diapazon d) { return d.Point.type == needType; });
            needPair = needPair.OrderBy(d => d.Point.count).ToList();

            if (needPair.Count == 0)
            {
                Debug.LogError("LIST WITH TIME IS EMPTY !!!");
                return  "LIST WITH TIME IS EMPTY !!!";
            }

			for (int i = 0; i < needPair.Count; i++)
            {
				// A range applies only when the elapsed count is below its count. For example, 40
				// minutes against ranges 5, 30 and 60 skips 5 and 30 and uses 60.
				if (forT >= needPair[i].Point.count) continue;

				if (needPair[i].UseSpeciallText == true)
				{
					// The name "just now" is replaced by localized text; other special names are
					// returned as typed.
					if (needPair[i].name == "just now")
						return getString ("TIME_NOW");

					return needPair[i].name;
				}

				// Rounds down to a multiple of step, e.g. 17 minutes with step 5 gives 15; a step
				// of 0 leaves the value unchanged.
				int divs = needPair[i].step == 0 ? 1 : needPair[i].step;
				int decCount = forT / divs;
				decCount *= divs;
				
				return decCount + " " + EtimeToString (needPair[i].Point.type) + " " + getString ("TIME_AGO");
            }

			// Past every threshold of the unit, e.g. 3 months when the largest Month range is 2,
			// the generic long-ago text is used.
			return getString("TIME_LONG_AGO");
        }

        return string.Empty;
    }

	string EtimeToString(DateConfigurator.ETime et)
	{
		switch (et) 
		{
			case DateConfigurator.ETime.Minute: 		return getString ("TIME_MIN");
			case DateConfigurator.ETime.Hour:   		return getString ("TIME_HOUR");
			case DateConfigurator.ETime.Day:    		return getString ("TIME_DAY");
			case DateConfigurator.ETime.Second: 		return getString ("TIME_SEC");
			case DateConfigurator.ETime.Week: 			return getString ("TIME_WEEK");
			case DateConfigurator.ETime.Month: 			return getString ("TIME_MON");
			// None falls back to the enum name.
			default: return et.ToString();
		}
	}
	#region Utils

	string getString(string mask)
	{
		return Localization.instance.Get (mask);
	}
	#endregion

#region tools
	void Update()
	{
		// Calling ToString on each range rebuilds its Name label for the inspector.
		if (SetNames)
		{
			SetNames = false;

			for (int i = 0; i < Configurate.Count; i++)
				Configurate[i].ToString();
		}

		if (test)
		{
			test = false;
			// The DateTime constructor throws if the inspector fields do not form a valid date.
			var date = new System.DateTime(year, month, day, hour, min, sec);
			data = date.ToString();

			testdata = GetTextTime(date);
		}

		if (removeAt)
		{
			removeAt = false;
			// removPos must be a valid index, or RemoveAt throws.
			Configurate.RemoveAt(removPos);
		}

		if (addAt)
		{
			addAt = false;

			// Rebuilds the list with a blank range inserted before index addPos. An addPos that is
			// negative, or equal to or past the count, adds nothing.
			List<Diapazon> tmp = new List<Diapazon>(Configurate);
            Configurate = new List<Diapazon>();

			for (int i = 0; i < tmp.Count; i++)
			{
				if (addPos == i) Configurate.Add(new Diapazon());

				Configurate.Add(tmp[i]);
			}
		}
	}
#endregion
}

/// <summary>
/// Holds one threshold. Point gives the unit and the exclusive upper count, and step rounds the
/// number shown. UseSpeciallText shows name in place of the number.
/// </summary>
[System.Serializable]
public class Diapazon
{
	public string Name;
	public int step = 0;
	public string name;
	public bool UseSpeciallText = false;
    public DateConfigurator Point;

	public override string ToString ()
	{
		// Builds labels such as "5 Minute - step" or "1 Minute - just now".
		Name = Point.count + " " + Point.type;
		Name += UseSpeciallText == false ? " - step" : " - " + name;
		return Name;
	}
}

[System.Serializable]
public class DateConfigurator
{
    public int count;
    public ETime type;

    public enum ETime
    {
        None = 0,
        Second,
        Minute,
        Hour,
        Day,
        Week,
        Month,
    }
}

/*
 * Draws an on-screen debug list of every active zone on the table, one 130-pixel column per zone,
 * showing each placeholder as full or empty.
 */
#pragma warning disable 0612
using UnityEngine;

public class PlaceholderTest : MonoBehaviour
{
	AldeMexTable pat;

	private void Awake ()
	{
		pat = GetComponent<AldeMexTable>();
	}

	void OnGUI ()
	{
		if (!pat._currentTable)
			return;

		for (int g = 0; g < pat.Zones.Count; ++g)
		{
			if (!pat.Zones[g].gameObject.activeSelf)
				continue;

			GUI.Label(new Rect(g * 130, 30, 1500, 60), pat.Zones[g].name);

			for (int k = 0; k < pat.Zones[g].Zones.Count; ++k)
			{
				for (int i = 0; i < pat.Zones[g].Zones[k].Placeholders.Count; ++i)
				{
					GameObject point = pat.Zones[g].Zones[k].Placeholders[i].Background.gameObject.transform.parent.gameObject;
					// A placeholder counts as full when its parent has more than two children;
					// sub-zones are offset 150 pixels apart vertically.
					GUI.Label(new Rect(g * 130, 20 * i + k * 150 + 60, 1500, 60), pat.Zones[g].Zones[k].ZoneName + " " +
											   i + " : " + (point.transform.childCount > 2 ? "full" : "empty"));
				}
			}
		}
	}
}

/*
 * Repositions card placeholders and card objects from the inspector. Each bool flag acts as a
 * one-shot trigger: Update runs one pass and clears the flag, so each tick repositions once.
 * distanceSet spaces the rows of every layout in zon, SetChange steps the Set cards leftward,
 * PasChange steps the Pas cards rightward, and Border toggles the placeholder visuals of Zone.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class ARM : BaseObject
{

	public float distance;
	public bool distanceSet;

	public CardsZoneLayout Zone;

	public GameObject Set;
	public Transform Start;
	public bool SetChange;

	public GameObject Pas;
	public Transform StartPas;
	public float Pasdist;
	public bool PasChange;

	public bool Border;

	public List<CardsZoneLayout> zon = new List<CardsZoneLayout>();

	public float width = 50.0f;
	public float height = 74.0f;
	public string delimeter = "****** SET ZONE ******";

	public float scale = 2f;
	public float top = 9f;
	public float zOut = 0.25f;
	public int widthSet = 50;

	public string delimeter1 = "****** PASS ZONE ******";
	public float PaszOut = 0.25f;
	public float PaswidthSet = 50f;

	bool bord = true;

	void Update ()
    {
		if (distanceSet)
        {
			distanceSet = false;
			// Row y multiplier: the first row handled (k=2) sits at 2*(distance+height), then 1,
			// then 0 at the layout origin.
			int zori = 2;

			for (int g = 0; g < zon.Count; ++g)
            {
				if (zon[g].Zones.Count <= 1)
					continue;

				// The first row handled gets 3 placeholders at x steps -1..1 and later rows get 5
				// at -2..2; with distance 10 and width 50 the top row lands at -60, 0, 60.
				int m = 3;
				int n = -1;
				for (int k = 2; k != -1; --k)
				{
					zon[g].Zones[k].Placeholders[0].Background.transform.parent.transform.parent.localPosition = new Vector3(0, (distance + height) * zori--, 0);
					for (int l = 0; l < m; ++l)
					{
						zon[g].Zones[k].Placeholders[l].Background.transform.parent.transform.localPosition = new Vector3((distance + width) * n++, 0, 0);
					}
					m = 5;
					n = -2;
				}
				zori = 2;
			}
		}

		if (SetChange)
        {
			SetChange = false;
			CardsDisChabge(widthSet);
		}

		if (PasChange)
        {
			PasChange = false;

			int cou = 1;
			float i = StartPas.localPosition.x;
			foreach (Transform child in Pas.gameObject.transform)
			{
				child.gameObject.transform.localScale = new Vector3(scale, scale, scale);
				// Subtracting scale times minus PaswidthSet moves each card right; StartPas x 0,
				// scale 2, PaswidthSet 50 and Pasdist 5 give 105, 210, 315, with z increasingly
				// negative.
				child.gameObject.transform.localPosition = new Vector3(i - scale * -PaswidthSet + Pasdist, top, cou * -PaszOut);

				if (child.localPosition.x == StartPas.transform.localPosition.x)
				{
					child.gameObject.transform.localPosition = new Vector3(i, top, cou * -PaszOut);
				}

				i = child.gameObject.transform.localPosition.x;
				cou++;
			}
		}

		if (Border)
        {
			Border = false;

			for (int i = 0; i < Zone.Zones.Count; ++i)
			{
				foreach (CCardsZonePlaceholder placeholder in Zone.Zones[i].Placeholders)
				{
					placeholder.Border.gameObject.SetActive(bord);
					placeholder.Background.gameObject.SetActive(bord);
				}
			}

            // bord starts true, so the first Border press shows borders and backgrounds and the
            // next hides them.
            bord = !bord;
		}
	}

	public void CardsDisChabge (int h)
	{
		widthSet = h;

		int child = 1;
		float i = Start.localPosition.x;
		Transform trChild;
		foreach (Transform transform in Set.gameObject.transform)
		{
			trChild = transform.gameObject.transform;
			trChild.localScale = new Vector3(scale, scale, scale);
			// Each child sits scale*widthSet left of the previous one; Start x 0, scale 2 and
			// widthSet 50 give -100, -200, -300 with z 0.25, 0.5, 0.75.
			trChild.localPosition = new Vector3(i - scale * widthSet, top, child * zOut);

			if (transform.localPosition.x == Start.transform.localPosition.x)
			{
				trChild.localPosition = new Vector3(i, top, child * zOut);
			}

			i = trChild.localPosition.x;
			child++;
		}
	}
}

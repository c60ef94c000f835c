/*
 * Spaces cards in a set zone. Start marks every layout zone as SetZone and hooks card-count
 * changes. Spacing then comes from the taken places and goes to the arm, capped at
 * MaxDistanceBetweenCards.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetZoneAsSet : BaseObject
{
	public ARM arm = null;
	public CCardsZone WorkZone = null;

	private int SizeFifteen = 0;
	private int _coof = 0;
	public int MaxDistanceBetweenCards = 70;

	private void Start()
	{
		CardsZoneLayout czl = base.gameObject.GetComponent<CardsZoneLayout>();
		WorkZone = czl.Zones[0];

		for (int i = 0; i < czl.Zones.Count; i++) {
			czl.Zones[i].TypeZone = CCardsZone.ZoneType.SetZone;
		}

		czl.OnCardCountChange = (dummy) => {
			BeforeEvaluteDistance(dummy);
		};
	}

	public void SizeByFifteenCards(int s)
	{
		SizeFifteen = s;
		_coof = Mathf.RoundToInt(s / 15.0f + 0.5f);
	}

	public void BeforeEvaluteDistance(int innerCount)
	{
		EvaluteDistance(WorkZone.GetTakenPlaceholder() + innerCount);
	}

	public void EvaluteDistance(int count = -1)
	{
		int c = (count == -1) ? WorkZone.GetTakenPlaceholder() : count;
		// Example: SizeFifteen 50 gives _coof 4, and 12 taken places give (15-12)*4+50 = 62.
		int dist = (15 - c)*_coof + SizeFifteen;
		arm.CardsDisChabge(dist > MaxDistanceBetweenCards ? MaxDistanceBetweenCards : dist);
	}
}

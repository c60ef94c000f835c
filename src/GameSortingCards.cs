/*
 * Serializable sorting progress; SortingReset zeroes it, drops the saved cards and sets the button
 * panel's Fill flag.
 */
using System.Collections.Generic;

[System.Serializable]
public class GameSortingCards {
	public int SortingState;
	public List<PokerCard> NeedSaveState;

	public void SortingReset () {
		SortingState = 0;
		NeedSaveState = null;
		AldeMexButtonPanel.Instance.Fill = true;
	}
}

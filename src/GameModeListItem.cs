/*
 * Holds one game mode's rule settings as public fields and shows ModeName on Label. Start sets the
 * text once when Label is assigned; Update copies it again only after IfNeedUpdate is set.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class GameModeListItem : BaseObject {
	public UILabel Label;
	public string ModeName;

	public List<int> TopRoyalties;
	public List<int> MiddleRoyalties;
	public List<int> BottomRoyalties;
	public int Set;
	public int SetPass;
	public int EachRound;
	public int EachRoundBack;
	public int Pass;

	public bool HandsSetFaceUp;
	public bool DeuceToSeven;
	public bool FantasyLand;
	public bool CrissCross;
	public bool Pineapple;
	public bool HighroyaltyOnly;

	public bool Naturals;
	public bool NaturalsEndHand;

	public bool IfNeedUpdate;
	// Use this for initialization
	void Start () {
		if (Label != null) {
			Label.text = ModeName;
		}
	}
	// Update is called once per frame
	void Update () {
		// The flag is cleared before the copy, so each request updates the label once, on the next
		// frame.
		if (IfNeedUpdate) {
			IfNeedUpdate = false;
			Label.text = ModeName;
		}
	}
}

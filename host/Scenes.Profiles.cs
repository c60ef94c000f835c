// Logic's three game profiles (Standard, Open Face with four players, Pineapple), as the scene held
// them: the usual open-face rules, one point a line, three for a scoop.
public static partial class Scenes
{
	static GameSettings[] GameProfiles()
	{
		// The first two profiles are both built with pineapple false, so they differ only in NAME.
		// Only the third profile gets the Pineapple counts.
		return new[] { Profile("Standard", false), Profile("Open Face", false), Profile("Pineapple", true) };
	}

	/// <summary>
	/// Only NAME and the five pineapple-dependent values vary. With pineapple true, the profile
	/// deals 3 cards each step, passes 1, needs 14 cards for Fantasyland and allows at most 3
	/// players. With false, those values are 1, 0, 13 and 4.
	/// </summary>
	static GameSettings Profile(string name, bool pineapple)
	{
		GameSettings gs = new GameSettings();
		gs.NAME = name;
		gs.PINEAPPLE = pineapple;
		gs.FANTASYLAND = true;
		gs.CountOfIncomingCardsOnStartRound = 5;
		gs.CountOfIncomingCardsEveryStep = pineapple ? 3 : 1;
		gs.CountOfPassCardsEveryStep = pineapple ? 1 : 0;
		gs.CountOfCardsForFantasyLand = pineapple ? 14 : 13;
		gs.POINTS_PER_LINE = 1;
		gs.SCOOP_POINTS = 3;
		gs.SCORE_MULTIPLIER = 1;
		gs.maximumPlayersForGame = pineapple ? 3 : 4;

		// The royalty tables are filled through the objects the settings already hold, and none of
		// them is assigned back to gs.
		CTopLineRoyalities top = gs.TOP_LINE_ROYALTIES;
		top.ENTER_FANTASYLAND = 20;
		top.REMAIN_FANTASYLAND = 23;
		// Pairs score one point per rank step, from 1 for 66 up to 9 for AA. Trips carry on the
		// same run, from 10 for 222 up to 22 for AAA.
		top.ROYALTY_66 = 1; top.ROYALTY_77 = 2; top.ROYALTY_88 = 3; top.ROYALTY_99 = 4; top.ROYALTY_TT = 5;
		top.ROYALTY_JJ = 6; top.ROYALTY_QQ = 7; top.ROYALTY_KK = 8; top.ROYALTY_AA = 9;
		top.ROYALTY_222 = 10; top.ROYALTY_333 = 11; top.ROYALTY_444 = 12; top.ROYALTY_555 = 13; top.ROYALTY_666 = 14;
		top.ROYALTY_777 = 15; top.ROYALTY_888 = 16; top.ROYALTY_999 = 17; top.ROYALTY_TTT = 18; top.ROYALTY_JJJ = 19;
		top.ROYALTY_QQQ = 20; top.ROYALTY_KKK = 21; top.ROYALTY_AAA = 22;

		// Middle and bottom use one table type. Each middle royalty from straight upward is twice
		// the bottom's (4 against 2, up to 50 against 25). Only the middle sets three of a kind.
		CMBLineRoyalities middle = gs.MIDDLE_LINE_ROYALTIES;
		middle.REMAIN_FANTASYLAND = 3;
		middle.ROYALTY_THREE_OF_A_KIND = 2; middle.ROYALTY_STRAIGHT = 4; middle.ROYALTY_FLUSH = 8;
		middle.ROYALTY_FULL_HOUSE = 12; middle.ROYALTY_FOUR_OF_A_KIND = 20; middle.ROYALTY_STRAIGHT_FLUSH = 30;
		middle.ROYALTY_ROYAL_FLUSH = 50;

		CMBLineRoyalities bottom = gs.BOTTOM_LINE_ROYALTIES;
		bottom.REMAIN_FANTASYLAND = 2;
		bottom.ROYALTY_STRAIGHT = 2; bottom.ROYALTY_FLUSH = 4; bottom.ROYALTY_FULL_HOUSE = 6;
		bottom.ROYALTY_FOUR_OF_A_KIND = 10; bottom.ROYALTY_STRAIGHT_FLUSH = 15; bottom.ROYALTY_ROYAL_FLUSH = 25;
		return gs;
	}
}

/*
 * While FindGame is set, clears it, selects the game at GameNumber by its room name, and on
 * success shows the first table and refreshes the 2D display.
 */
using UnityEngine;

public class HandlerFIndGameForTest : BaseObject {

	public int GameNumber;

	public bool FindGame;
    

	void Update(){
	
		if (FindGame) {

			FindGame=false;
			string n="";
			n=HandlerGames.GetGame(GameNumber).RoomName;
			if (HandlerGames.SetGame(n)){
				Table3D.Instance.ShowFirstTable();
                Table2D.Instance.UpdateDisplayData();
			}
		

		}

	
	}


}

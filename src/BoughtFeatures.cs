/*
 * Holds a user's purchased feature flags, score multiplier range and table counts. The data
 * constructor fills them from a server response object, and the empty constructor leaves every
 * field at false or zero.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class BoughtFeatures
{
	public bool premium = false;
	
	public bool crisscross = false;

	public bool fourcolordesk = false;
	
	public bool deckAllin = false;
	
	public bool oppstat = false;
	
	public bool threefourhanded = false;
	
	public bool pineapple = false;
	
	public bool fantasy = false;
	
	public bool feltcolor = false;
	
	public float scoremult_min = 0;
	
	public float scoremult_max = 0;
	
	public int tablesCurrent = 0;
	
	public int tablesMax = 0;
	
	/// <summary>
	/// Init the class from the server response data
	/// </summary>
	public BoughtFeatures(ISFSObject data) {
		premium = data.GetBool_Debug("premium");
		crisscross = data.GetBool_Debug("crisscross");
		fourcolordesk = data.GetBool_Debug("fourcolordesk");
		// The key differs from the field name here: deckAllin reads "allindesk", and fantasy below
		// reads "fantasyland".
		deckAllin = data.GetBool_Debug("allindesk");
		oppstat = data.GetBool_Debug("oppstat");
		threefourhanded = data.GetBool_Debug("threefourhanded");
		pineapple = data.GetBool_Debug("pineapple");
		fantasy = data.GetBool_Debug("fantasyland");
		feltcolor = data.GetBool_Debug("feltcolor");
		scoremult_min = data.GetFloat_Debug("scoremult.min");
		scoremult_max = data.GetFloat_Debug("scoremult.max");
		// tablesMax comes from the "tables" key and tablesCurrent from "ocptbls". Each is read on
		// its own, with no check between the two.
		tablesMax = data.GetInt_Debug("tables");
		tablesCurrent = data.GetInt_Debug("ocptbls");
	}
	
	public BoughtFeatures() {
	}
}

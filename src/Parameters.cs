/*
 * Groups public integer size settings so Unity can serialize them together.
 */
using UnityEngine;

[System.Serializable]
public class Parameters {

	public int leftMenuWidth;
	public int rightMenuWidth;
	public int buttonHeight;
	public int tabsButtonHeight;
	public int gridItemHeight;
}

/*
 * Replaces a TextMesh's text with the localized string for mask and rewraps it through an optional
 * WrappingLine. LocalizationManager calls the width overload with the wrap width for the current
 * language.
 */
using UnityEngine;

public class MaskLocalization : MonoBehaviour
{
	public string mask;
	public string defaultValue;
	public TextMesh textMesh;
	public WrappingLine wrapingLine;

	private string lastUpdate = string.Empty;
	
	void Awake()
	{

	}

	public void updateLocalization(int lineWidth)
	{
		if(wrapingLine!=null)
		{
			// The width is set before the text update so the rewrap below uses it.
			wrapingLine.lineWidth=lineWidth;
		}
		updateLocalization();
	}

	public void updateLocalization()
	{
		if(textMesh!=null)
		{
			if(mask.Length>0)
			{
				// The first call records the text set in the scene as defaultValue.
				if(defaultValue.Length<=0)
					defaultValue = textMesh.text;

				var result = getString(mask);
				// Skips reassigning an unchanged string, but wrapping still runs on every call.
				if(lastUpdate != result)
				{
					textMesh.text = result;
				}
				lastUpdate = result;

				if(wrapingLine!=null)
				{
					wrapingLine.wrappingLines();
				}
			}
		}
	}

	public void searchWrappingLine()
	{
		wrapingLine = GetComponent<WrappingLine>();
	}

	private string getString(string mask)
	{
		return Localization.instance.Get(mask);
	}
}

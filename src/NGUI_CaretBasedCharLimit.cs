/*
 * Shows text in a TextMesh and drops characters from the front until the caret, placed at the
 * text's right edge, sits at or left of xMax. This keeps the end of the text visible.
 */
using UnityEngine;

public class NGUI_CaretBasedCharLimit : MonoBehaviour 
{
	public string text = string.Empty;
	public Transform caret;
	public TextMesh textMesh;

	public float xMin = 580;
	public float xMax = 630;

	public void SetText(string t)
	{
		if (textMesh != null) 
		{
			text = t;
			textMesh.text = text;
			
			Bounds textBounds = textMesh.renderer.bounds;
			// Update caret position
			caret.position = new Vector3 (textBounds.max.x, textBounds.center.y, textBounds.center.z);
			
			int inf_loop = 0;
			// Each pass removes the first character and measures again. After 1000 passes it logs
			// an error and stops.
			while (caret.localPosition.x > xMax)
			{
				text = text.Substring(1, text.Length-1);
				textMesh.text = text;
				
				textBounds = textMesh.renderer.bounds;
				// Update caret position
				caret.position = new Vector3 (textBounds.max.x, textBounds.center.y, textBounds.center.z);
				
				inf_loop++;
				if (inf_loop > 1000)
				{
					Debug.LogError("Too long chat text");
					break;
				}
			}
		}
	}
}

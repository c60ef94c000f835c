/*
 * Keeps a caret object at the right edge of a TextMesh and blinks it on a looping timer. On each
 * blink it shows the caret only while its field has focus, meaning it is either the mobile
 * keyboard's target mesh or the selected UIInput.
 */
using UnityEngine;

public class NGUI_Caret : MonoBehaviour 
{
	public GameObject caret;
	public TextMesh textMesh = null;
	public UIInput input = null;

	CTimer tBlink = null;
	bool selected = false;
	bool wasSelected = false;
	bool curBlink = false;

	public float blinkTime = 0.5f;

	[HideInInspector]
	public bool usedInMobileKeyboard = false;

	void Start () 
	{
		tBlink = new CTimer ();
		tBlink.loop = true;
		tBlink.Start (blinkTime);

		if (caret != null)
			caret.SetActive (false);
	}
	
	void FixedUpdate () 
	{
		if (textMesh != null) {
			Bounds textBounds = textMesh.renderer.bounds;
			
			// Update caret position
			if (caret != null)
				caret.transform.position = new Vector3 (textBounds.max.x, textBounds.center.y, textBounds.center.z);
		}

		// reset every blink period
		if(tBlink.Update(Time.fixedDeltaTime))
		{
			// Each period the caret is hidden first and then shown again only if this field is
			// focused, so an unfocused field never keeps a visible caret.
			curBlink = !curBlink;
			wasSelected = selected;

			if (caret != null)
				caret.SetActive (false);


			// switch caret visibility
			if(usedInMobileKeyboard)
			{
				// if used for mobile keyboard
				if(MobileKeyboard.instance.inputTextMesh != null)
				{
					if(MobileKeyboard.instance.inputTextMesh == textMesh)
					{
						selected = true;

						if (caret != null)
							caret.SetActive (curBlink);
					}
					else
					{
						selected = false;
					}
				}
				else
				{
					selected = false;
				}
			}
			else if(input != null)
			{
				if(UIInput.selection == input)
				{
					selected = true;

					if (caret != null)
						caret.SetActive (curBlink);
				}
				else
				{
					selected = false;
				}
			}
			else
				selected = false;
		}

		// Hides the caret if focus was lost at the last blink.
		if(wasSelected && !selected && caret != null)
		{
			caret.SetActive(false);
		}
	}
}

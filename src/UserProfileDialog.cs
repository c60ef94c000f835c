/*
 * Shows a title and message in one of two dialog variants attached to a given transform.
 * showDialog fills both variants, parents them to that transform at the offset held in
 * layouts[numLayout] and starts display. While it is on, Update shows dialogDown when dialogUp's
 * height is within minDist of pointReference and dialogUp otherwise; hideDialog turns both off.
 */
using UnityEngine;

public class UserProfileDialog : MonoBehaviour {
	public TextMesh titleUp;
	public TextMesh titleDown;
	public TextMesh messageUp;
	public TextMesh messageDown;
    public Transform mainDialog;
	public Transform pointReference;
	
	public GameObject dialogUp;
	public GameObject dialogDown;

	public float minDist;

	private bool displayDialog = false;
	
	public Vector2[] layouts;
	int numLayout = 0;

	// Update is called once per frame
	void Update () {
		if(displayDialog)
		{
			if(Mathf.Abs(dialogUp.transform.position.y - pointReference.position.y) < minDist)
			{
				dialogUp.SetActive(false);
				dialogDown.SetActive(true);
			}
			else
			{
				dialogUp.SetActive(true);
				dialogDown.SetActive(false);
			}
		}
	}
	
	public void showDialog(Transform position, string title,string message)
	{
		titleUp.text = title;
		titleDown.text = title;
		messageUp.text = message;
		messageDown.text = message;

		dialogUp.transform.position = Vector3.zero;
		dialogUp.transform.parent = position;
		// layouts has to hold an entry for numLayout, which starts at 0.
		dialogUp.transform.localPosition = new Vector3(layouts[numLayout].x,layouts[numLayout].y,-10);

		dialogDown.transform.position = Vector3.zero;
		dialogDown.transform.parent = position;
		dialogDown.transform.localPosition = new Vector3(layouts[numLayout].x,layouts[numLayout].y,-10);

		mainDialog.localPosition = position.localPosition;
		displayDialog = true;
	}

        public void hideDialog()
	{
		displayDialog = false;
		dialogUp.SetActive(false);
		dialogDown.SetActive(false);
	}

	/// <summary>
	/// Takes a 1-based layout number, e.g. 1 selects layouts[0].
	/// </summary>
	public void SetStatePos (int numLayout)
	{
		this.numLayout = numLayout -1;
	}

}

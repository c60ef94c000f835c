/*
 * Lays out a name label's parts when Resize is set. The collider and the background take the
 * widget's size. The game type label is placed just below the background, and the small name label
 * is left-pivoted just above its top-left edge. The default label is centred on the background and
 * made as wide as the widget.
 */
using UnityEngine;

public class NameLabelController : MonoBehaviour {
	public UIWidget selfWidget;
	public UILabel defaultLabel;
	public UILabel nameSmallLabel;
	public UILabel gameTypeLabel;
	public UIWidget background;
	public BoxCollider touchLocation;

	public bool Resize = false;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if (Resize) {
			Resize = false;
			touchLocation.size = new Vector3 (selfWidget.width, selfWidget.height);
			background.width = selfWidget.width;
			background.height = selfWidget.height;

			Vector3 gameTypeTransform = gameTypeLabel.transform.localPosition;
			gameTypeTransform.x = background.transform.localPosition.x;
			// For example, a background 100 high at y 0 with a label 20 high gives y = -(50 + 10)
			// = -60. The heights are whole numbers, so halving an odd height rounds down.
			gameTypeTransform.y = background.transform.localPosition.y - (background.height / 2 + gameTypeLabel.height / 2);
			gameTypeLabel.transform.localPosition = gameTypeTransform;

			nameSmallLabel.pivot = UIWidget.Pivot.Left;
			Vector3 nameSmallLabelPos = nameSmallLabel.transform.localPosition;
			nameSmallLabelPos.x = background.transform.localPosition.x - background.width / 2;
			nameSmallLabelPos.y = background.transform.localPosition.y + background.height / 2 + nameSmallLabel.height / 2;
			nameSmallLabel.transform.localPosition = nameSmallLabelPos;

			Vector3 defaultLabelPos = defaultLabel.transform.position;
			defaultLabelPos.x = background.transform.position.x;
			defaultLabelPos.y = background.transform.position.y;
			defaultLabel.transform.position = defaultLabelPos;

			defaultLabel.width = selfWidget.width;
		}
	}
}

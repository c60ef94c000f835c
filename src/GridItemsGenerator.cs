using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class GridItemsGenerator : MonoBehaviour {
	public GameObject Prefab;
	public int CountOfObjects;
	public bool AddPrefabs;

	protected List<GameObject> elements = new List<GameObject>(9);
	
	// Update is called once per frame
	void Update () {
		if (AddPrefabs) {
			AddPrefabs = false;
			CreatePrefabs ();
		}
	}

	/// <summary>
	/// With checkExistance false, a further CountOfObjects items are appended even when some
	/// already exist.
	/// </summary>
	public void CreatePrefabs(bool checkExistance = true) {
		if (elements.Count != CountOfObjects || !checkExistance) {
			for (int iter = 0; iter < CountOfObjects; iter++) {
				GameObject go = Instantiate (Prefab) as GameObject;
				go.transform.parent = this.transform;
				go.transform.localScale = new Vector3 (1, 1, 1);
				// Flags the grid to relayout; the grid is also laid out directly before the sort
				// below.
				this.gameObject.GetComponent<UIGrid> ().repositionNow = true;
				elements.Add (go);
			}
			this.gameObject.GetComponent<UIGrid> ().Reposition ();
			// Ordered top to bottom by world y so list index matches on-screen row.
			elements.Sort(new System.Comparison<GameObject>( (x, y) => {
				float xy = x.transform.position.y;
				float yy = y.transform.position.y;
				int retVal = 0;
				if (xy > yy) {
					retVal = -1;
				} else if (yy > xy) {
					retVal = 1;
				}
				return retVal;
			}));
		}
	}

	/// <summary>
	/// Function is used to set left label text in each object
	/// </summary>
	/// <param name="leftLabels">Labels text</param>
	public void SetNames (List<string> leftLabels) {
		// leftLabels needs at least as many entries as elements, or indexing throws.
		for (int i = 0; i < elements.Count; i++) {
			UILabel[] labels = elements[i].GetComponentsInChildren<UILabel> ();
			foreach (UILabel lbl in labels) {
				if (lbl.name.Equals ("LeftLabel")) {
					lbl.text = leftLabels [i];
				}
			}
		}
	}

	/// <summary>
	/// This function is used to set right label text in each object template is value from list on position specified
	/// </summary>
	/// <param name="royalList">List of values to set</param>
	/// <param name="index">Position of values</param>
	public virtual void SetRoyalties(List<List<int>> royalList, int index) {
		for (int i = 0; i < elements.Count; i++) {
			UILabel[] labels = elements [i].GetComponentsInChildren<UILabel> ();
			foreach (UILabel l in labels) {
				if (l.name.Equals ("RightLabel")) {
					// royalList[index] supplies one value per element, in the same top-to-bottom
					// order.
					l.text = royalList [index] [i].ToString ();
				}
			}
		}
	}

	/// <summary>
	/// This function is used to read right label text of each object into the list on position specified 
	/// </summary>
	/// <param name="royalList">List of values to fill</param>
	/// <param name="index">Position of values</param>
	public virtual void SetRoyaltiesToList(List<List<int>> royalList, int index) {
		for (int i = 0; i < elements.Count; i++) {
			UILabel[] labels = elements [i].GetComponentsInChildren<UILabel> ();
			foreach (UILabel l in labels) {
				if (l.name.Equals ("RightLabel")) {
					// Convert.ToInt32 throws on non-numeric label text; an empty string throws
					// too.
					royalList [index] [i] = System.Convert.ToInt32 (l.text);
				}
			}
		}
	}
}

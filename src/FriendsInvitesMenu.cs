/*
 * Builds the friends-invite list and relays button presses to static events. Awake registers the
 * instance. Start instantiates two invite items (i = 1 and 2) under the child grid, wires each
 * back to this menu, labels it and sets its button state, then repositions the grid once. Items
 * call OkWasPressed or AddWasPressed, which raise the static events if any listener is attached.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendsInvitesMenu : BaseObject {

	public static FriendsInvitesMenu Instance;

	public GameObject inFriendsInvitePrefab;

	
	
	public delegate void okButtonWasPressed(string str);
	
	/// <summary>
	/// The static events are shared by every menu instance, so a listener stays subscribed across
	/// scene objects until it removes itself.
	/// </summary>
	public static event okButtonWasPressed onOkButtonWasPressed;
	
	
	
	public delegate void addButtonWasPressed(string str);
	
	public static event addButtonWasPressed onAddButtonWasPressed;
	
	
	
	private UIGrid grid;
	private UIPanel panel;
	
	private List<GameObject> allElementsInGrid;





	public void Awake () 
	{	
		Instance = this;
	}

	public void Start () 
	{
		allElementsInGrid = new List<GameObject>();
		
		grid = GetComponentInChildren<UIGrid>();
		panel = GetComponentInChildren<UIPanel>();
		
		
		for (int i = 1; i < 3; i++)
		{
			GameObject item = (GameObject)Object.Instantiate(inFriendsInvitePrefab);
			
			allElementsInGrid.Add(item);

			item.transform.parent = grid.gameObject.transform;
			item.transform.localScale = Vector3.one;
			item.name = "Be my " + ((i > 3 && i < 7) ? "active " : string.Empty ) + "buddy " + i;
			
			InFriendsInviteItem itemInFriendsInvite = item.GetComponent<InFriendsInviteItem>();
			itemInFriendsInvite.friendsInviteInMenu = this;
			itemInFriendsInvite.title.text = "Be my buddy " + i;
			
			itemInFriendsInvite.SetState( ( i > 3 && i < 7) );
		}

		grid.Reposition();
	}

	/// <summary>
	/// Destroys every spawned item and empties the list. It does nothing before Start has created
	/// the list.
	/// </summary>
	public void ClearUpAllElements()
	{
		if (allElementsInGrid != null)
		{
			for (int i = 0; i < allElementsInGrid.Count; i++)
			{
				Destroy(allElementsInGrid[i]);
			}
			allElementsInGrid.Clear();
		}
	}


	public void OkWasPressed(string str)
	{
		if (onOkButtonWasPressed != null)
		{
			onOkButtonWasPressed(str);
		}
		
		Debug.Log(str);
	}
	
	public void AddWasPressed(string str)
	{
		if (onAddButtonWasPressed != null)
		{
			onAddButtonWasPressed(str);
		}
		
		Debug.Log(str);
	}
}

/*
 * A toggle that shows a check or a cross sprite for PositiveState and notifies subscribers when
 * clicked. Its starting state is read from PlayerPrefs under the current user's name joined with
 * nameKey. Each frame, if addingButton is assigned, both sprites are hidden and that object is
 * shown instead. Otherwise the sprites are redrawn from the state.
 */
using UnityEngine;
using Engine.Wrapper;

public class CheckBoxSwitch : MonoBehaviour
{
	public delegate void NotifyMe ();

	public string nameKey;

	public SpriteRenderer spCross;
	public SpriteRenderer spCheck;

	//	костыль
	public GameObject addingButton;
	private bool addingActive = false;

	public bool PositiveState = false;

	public event NotifyMe OnChangeEvent;

	void Awake ()
	{
		// A stored 1 means on and any other stored value means off. Without a stored key the
		// inspector value stays.
		if (nameKey != null && PlayerPrefs.HasKey (Wrapper.currentUser.Name + nameKey))
		{
			if (PlayerPrefs.GetInt (Wrapper.currentUser.Name + nameKey) == 1)
				PositiveState = true;
			else
				PositiveState = false;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		isCanChangerState ();

		if (addingActive)
			_changeState ();

	}

	/// <summary>
	/// Flips the state and fires the event. The sprites change on the next Update.
	/// </summary>
	void OnClick ()
	{
		PositiveState = !PositiveState;
		Run_OnToggleCllback ();
	}

	public void AddCallback (NotifyMe callback)
	{
		OnChangeEvent += callback;
	}

	public void UpdateVisualState ()
	{	

		_changeState ();
	}

	void _changeState ()
	{
		if (spCheck != null)
			spCheck.enabled = PositiveState;

		if (spCross != null)
			spCross.enabled = !PositiveState;
	
	}

	public void Run_OnToggleCllback ()
	{
		if (OnChangeEvent != null)
			OnChangeEvent ();
	}

	private void isCanChangerState ()
	{
		if (addingButton != null)
		{
			spCross.enabled = false;
			spCheck.enabled = false;
			addingButton.SetActive (true);
			// Clearing addingActive keeps Update from redrawing the sprites it just hid.
			addingActive = false;
		} 
		else 
		{
			addingActive = true;
			_changeState ();
		}
	}
}

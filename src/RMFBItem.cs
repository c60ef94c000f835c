/*
 * Selectable friend row. A tap flips its chosen flag, shows or hides the toggle mark and switches
 * both backgrounds between the active and inactive colours. ChangeToggle ignores taps while
 * FBFriendsReciever input is locked and refuses to select when the invite-limit check fails.
 * forceChangeToggle flips the row without either check.
 */
using UnityEngine;

public class RMFBItem : MonoBehaviour
{
	public TextMesh nativeLabel;
	public SpriteRenderer nativeBackground;
	public SpriteRenderer nativeBackground1;
	public GameObject toggle;
	public bool isChosen;
	public Color activeColor;
	public Color notActiveColor;

	[HideInInspector]
	public string fbid;

	[HideInInspector]
	public string fname;

	public void SetUp(string id, string n)
	{
		fname = n;
		fbid = id;
		isChosen = false;
		// Renames the GameObject to the friend's name.
		name = fname;
	}

	private void Start()
	{
		if (toggle != null)
		{
			toggle.SetActive(isChosen);
		}

		UpdateColors();
	}

	private void Update()
	{
		// The label is rewritten from fname every frame, so a later change to fname shows without
		// another call.
		nativeLabel.text = fname;
	}
	
	public void ChangeToggle()
	{
		if (FBFriendsReciever.inputLocked)
		{
			return;
		}
		else
		{
			if (!isChosen)
			{
				if (FBFriendsReciever.Instance != null)
				{
					if (!FBFriendsReciever.Instance.checkIfWeInviteNotMoreThanTen())
					{
						return;
					}
				}
			}
			isChosen = !isChosen;
			
			if (toggle != null)
			{
				toggle.SetActive(isChosen);
			}
			UpdateColors();
		}
	}

	public void forceChangeToggle()
	{
		isChosen = !isChosen;

		if (toggle != null)
		{
			toggle.SetActive(isChosen);
		}
		UpdateColors();
	}

	void UpdateColors()
	{
		if (isChosen)
		{
			if (nativeBackground!=null)
			{
				nativeBackground.color = activeColor;
			}
			if (nativeBackground1!=null)
			{
				nativeBackground1.color = activeColor;
			}
		}
		else
		{
			if (nativeBackground!=null)
			{
				nativeBackground.color = notActiveColor;
			}
			if (nativeBackground1!=null)
			{
				nativeBackground1.color = notActiveColor;
			}
		}
	}
}

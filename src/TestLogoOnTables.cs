/*
 * Cycles a sprite renderer through a logo list while ChageLogo is set, advancing one index per
 * NextLogo call.
 */
using UnityEngine;
using System.Collections.Generic;
using Engine;

public class TestLogoOnTables : BaseObject
{
	public static TestLogoOnTables Instance;
	public List<Sprite> Logos;
	public SpriteRenderer Place;
	public bool ChageLogo;
	private int i;

	public void Awake()
	{
		TestLogoOnTables.Instance = this;
	}

	public void NextLogo()
	{
		if(!this.ChageLogo) return;

		// Since i starts at 0, the first call shows the second logo. With 3 logos, i goes 1, 2,
		// then wraps to 0.
		this.i ++;
		if(i >= Logos.Count)
		{
			this.i = 0;
		}

		this.Place.sprite = this.Logos[this.i];
	}
}

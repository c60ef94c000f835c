/*
 * Returns a card border color by index from an inspector-set list, using the first color when the
 * index is past the end.
 */
using System.Collections.Generic;
using UnityEngine;
using Engine;

public class CardsColorBorders : BaseObject
{
	public static CardsColorBorders Instance;

	public List<Color> Colors;

	void Awake()
	{
		Instance = this;
	}

	public static Color GetCardColor(int i)
	{
		if(Instance.Colors.Count > i)
		{
			return Instance.Colors[i];
		}
		else
		{
			return Instance.Colors[0];
		}
	}
}

/*
 * Converts the card enums to and from their declared member names, the form used in the card
 * skins' JSON.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;


public static class PlayingCardExt
{
	public static string Name(this ECardRank rank)
	{
		return Enum.GetName(typeof(ECardRank), rank);
	}

	public static string Name(this ECardSuit suit)
	{
		return Enum.GetName(typeof(ECardSuit), suit);
	}
	
	public static string Name(this ECardSkinApplyCondition condition)
	{
		return Enum.GetName(typeof(ECardSkinApplyCondition), condition);
	}


	/// <summary>
	/// Enum.Parse is case-sensitive and throws ArgumentException on an unknown name, so bad data
	/// surfaces as an exception rather than as a default value.
	/// </summary>
	public static ECardRank GetECardRank(this string rank_name)
	{
		return (ECardRank)Enum.Parse(typeof(ECardRank), rank_name);
	}
	
	public static ECardSuit GetECardSuit(this string suit_name)
	{
		return (ECardSuit)Enum.Parse(typeof(ECardSuit), suit_name);
	}
	
	public static ECardSkinApplyCondition GetECardSkinApplyCondition(this string condition_name)
	{
		return (ECardSkinApplyCondition)Enum.Parse(typeof(ECardSkinApplyCondition), condition_name);
	}
}

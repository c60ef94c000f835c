/*
 * Converts the chip enums to and from their declared member names, the form used in the chip
 * skins' JSON.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;


public static class PlayingChipExt
{
	/// <summary>
	/// Enum.GetName returns null for a value with no declared member.
	/// </summary>
	public static string Name(this EChipType cType)
	{
		return Enum.GetName(typeof(EChipType), cType);
	}

	public static string Name(this EChipColor cColor)
	{
		return Enum.GetName(typeof(EChipColor), cColor);
	}

	public static string Name(this EChipSkinApplyCondition condition)
	{
		return Enum.GetName(typeof(EChipSkinApplyCondition), condition);
	}


	/// <summary>
	/// Parsing is case-sensitive and throws on an unknown name instead of falling back to a
	/// default.
	/// </summary>
	public static EChipType GetEChipType(this string type_name)
	{
		return (EChipType)Enum.Parse(typeof(EChipType), type_name);
	}

	public static EChipColor GetEChipColor(this string color_name)
	{
		return (EChipColor)Enum.Parse(typeof(EChipColor), color_name);
	}

	public static EChipSkinApplyCondition GetEChipSkinApplyCondition(this string condition_name)
	{
		return (EChipSkinApplyCondition)Enum.Parse(typeof(EChipSkinApplyCondition), condition_name);
	}
}

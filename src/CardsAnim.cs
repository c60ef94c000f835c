/*
 * Holds inspector-set timing and sound settings for the chip and card animations. CardsAnim keeps
 * one CardsStep per card count, and every getter finds the first step whose Count equals the
 * requested count. When no step matches, the sound getters return null and the time getters return
 * 0.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Game;
using Constants;
using Engine.Wrapper;
using Sfs2X.Entities;
using Sfs2X.Requests;
using Sfs2X;
using Sfs2X.Util;
using Sfs2X.Entities.Data;
using Dt = Constants.DTConsts;
using System.Linq;

[System.Serializable]
public class ChipsAnim
{
	public AudioClip SoundChips;

	public AudioClip SoundFantathy;
	public AudioClip SoundFoul;

	public float SpeedInstalling = 0.2f;

	public float TimeToFadeFantAnim = 0.5f;

	public float TimeToFadeFantFix = 0.2f;
}

[System.Serializable]
public class CardsAnim
{
	[System.Serializable]
	public class CardsStep
	{
		public string Name = string.Empty;

		public int Count = 0;

		public AudioClip SoundShift;
		public AudioClip SoundDeal;

		public float SpeedDeal = 0.3f;
		public float TimePerOneCard = 0.05f;
		public float SpeedShift = 0.2f;
	}

	public List<CardsStep> InfoForDifferentCount;

	public AudioClip GetAudioShift(int count)
	{
		// If two steps share a Count, only the earlier one in the list is used. A null
		// InfoForDifferentCount list makes FirstOrDefault throw ArgumentNullException.
		CardsStep cs = this.InfoForDifferentCount.FirstOrDefault(s=>s.Count == count);
		if(cs == null)
		{
			return null;
		}

		return cs.SoundShift;
	}

	public AudioClip GetAudioDeal(int count)
	{
		CardsStep cs = this.InfoForDifferentCount.FirstOrDefault(s=>s.Count == count);
		if(cs == null)
		{
			return null;
		}

		return cs.SoundDeal;
	}

	public float GetTimeShift(int count)
	{
		CardsStep cs = this.InfoForDifferentCount.FirstOrDefault(s=>s.Count == count);
		if(cs == null)
		{
			// A missing count gives a zero duration, so the caller gets no delay for that count
			// rather than an error.
			return 0;
		}

		return cs.SpeedShift;
	}

	public float GetTimeDeal(int count)
	{
		CardsStep cs = this.InfoForDifferentCount.FirstOrDefault(s=>s.Count == count);
		if(cs == null)
		{
			return 0;
		}

		return cs.SpeedDeal;
	}

	public float GetTimePerOneCard(int count)
	{
		CardsStep cs = this.InfoForDifferentCount.FirstOrDefault(s=>s.Count == count);
		if(cs == null)
		{
			return 0;
		}

		return cs.TimePerOneCard;
	}
}

/*
 * Describes how one visual part of a playing card is built and saved: a base layout plus optional
 * layouts chosen by the card's rank and suit. Each skin round-trips through SimpleJSON, with enums
 * stored as their names and nested layouts stored as arrays. CreateSkinnedCardPart looks up the
 * exact rank and suit layouts and uses applyCondition to decide whether the part exists at all. It
 * then creates a GameObject with a BaseObject and applies the base, rank and suit layouts in that
 * order.
 */
using System;
using System.Linq;
using UnityEngine;


/// <summary>
/// A layout that applies to cards whose rank equals cardRankFilter; an entry filtered by
/// ECardRank.any serves as the fallback when the skin's condition is none.
/// </summary>
[Serializable]
public class CPlayingCardRankSkin : CLayoutAdvanced
{
	public ECardRank cardRankFilter;

	public override void ComposeJSON(ref SimpleJSON.JSONClass node)
	{
		base.ComposeJSON(ref node);

		node["cardRankFilter"] = cardRankFilter.Name();
	}

	public override void ParseJSON(SimpleJSON.JSONNode node)
	{
		base.ParseJSON(node);

		// The stored name must match a declared ECardRank member, or Enum.Parse throws and the
		// whole parse fails.
		cardRankFilter = node["cardRankFilter"].Value.GetECardRank();
	}
}

[Serializable]
public class CPlayingCardSuitSkin : CLayoutAdvanced
{
	public ECardSuit cardSuitFilter;

	public override void ComposeJSON(ref SimpleJSON.JSONClass node)
	{
		base.ComposeJSON(ref node);
		
		node["cardSuitFilter"] = cardSuitFilter.Name();
	}

	public override void ParseJSON(SimpleJSON.JSONNode node)
	{
		base.ParseJSON(node);
		
		cardSuitFilter = node["cardSuitFilter"].Value.GetECardSuit();
	}
}

[Serializable]
public class CPlayingCardSkin : CBaseExport
{
	public string						name;
	public ECardSkinApplyCondition		applyCondition;
	public CLayoutAdvanced				transformSkin;
	public CPlayingCardRankSkin[]		rankSkin;
	public CPlayingCardSuitSkin[]		suitSkin;

	public override void ComposeJSON(ref SimpleJSON.JSONClass node)
	{
		base.ComposeJSON(ref node);

		node["name"] = name;
		node["applyCondition"] = applyCondition.Name();

		// The base layout is written as a one-element array, which is why ParseJSON reads index 0.
		node["transformSkin"].Add(transformSkin.ExportToJSON());

		foreach (var child in rankSkin) {
			node["rankSkin"].Add(child.ExportToJSON());
		}

		foreach (var child in suitSkin) {
			node["suitSkin"].Add(child.ExportToJSON());
		}
	}

	public override void ParseJSON(SimpleJSON.JSONNode node)
	{
		base.ParseJSON(node);

		name = node["name"];
		applyCondition = node["applyCondition"].Value.GetECardSkinApplyCondition();

		// A fresh layout is always created here, replacing any earlier one.
		transformSkin = new CLayoutAdvanced();
		transformSkin.ParseJSON(node["transformSkin"][0]);

		var nodes = node["rankSkin"];
		// A missing or empty list yields a zero-length array rather than null, so the FindSkin
		// lookups still run and return null.
		rankSkin = new CPlayingCardRankSkin[nodes.Count];
		if (nodes.Count > 0) {
			for (int i = 0; i < node["rankSkin"].Count; i++) {
				nodes = node["rankSkin"][i];

				var preset = new CPlayingCardRankSkin();
				preset.ParseJSON(nodes);
				rankSkin[i] = preset;
			}
		}

		nodes = node["suitSkin"];
		suitSkin = new CPlayingCardSuitSkin[nodes.Count];
		if (nodes.Count > 0) {
			for (int i = 0; i < node["suitSkin"].Count; i++) {
				nodes = node["suitSkin"][i];

				var preset = new CPlayingCardSuitSkin();
				preset.ParseJSON(nodes);
				suitSkin[i] = preset;
			}
		}
	}


	private CLayoutAdvanced FindSkin(ECardRank rank)
	{
		// When several entries share a filter, the first in the array wins.
		return rankSkin.FirstOrDefault(r => r.cardRankFilter == rank);
	}

	private CLayoutAdvanced FindSkin(ECardSuit suit)
	{
		return suitSkin.FirstOrDefault(r => r.cardSuitFilter == suit);
	}

	private CLayoutAdvanced FindAnySkin(ECardRank rank)
	{
		return rankSkin.FirstOrDefault(r => r.cardRankFilter == ECardRank.any);
	}
	
	private CLayoutAdvanced FindAnySkin(ECardSuit suit)
	{
		return suitSkin.FirstOrDefault(r => r.cardSuitFilter == ECardSuit.any);
	}
	
	
	public BaseObject CreateSkinnedCardPart(Transform parent, string add_name, ECardRank rank, ECardSuit suit)
	{
		var rank_skin = FindSkin(rank);
		var suit_skin = FindSkin(suit);

		// With ifRankExists or ifSuitExists the part is skipped unless an exact match exists, and
		// no any fallback is tried for the other dimension; only none falls back to the entries
		// filtered by any.
		switch (applyCondition) {
			case ECardSkinApplyCondition.ifRankExists:
				if (rank_skin == null)
					return null;
				break;

			case ECardSkinApplyCondition.ifSuitExists:
				if (suit_skin == null)
					return null;
				break;

			case ECardSkinApplyCondition.none:
				if (rank_skin == null) {
					rank_skin = FindAnySkin(rank);
				}
				if (suit_skin == null) {
					suit_skin = FindAnySkin(suit);
				}
				break;
		}

		
		// The format arguments are reordered, so the name reads Part_<add_name>_<rank>_<suit>.
		var obj = new GameObject(string.Format("Part_{2}_{0}_{1}", rank.Name(), suit.Name(), add_name));
		var result = obj.AddComponent<BaseObject>();
		
		result.CreateSpriteBase();
		result.InitBase();
		
		if (parent != null) {
			obj.transform.parent = parent;
		}
		
		// Later layouts can overwrite what earlier ones set, so the suit layout has the final say.
		transformSkin.Apply(result);
		if (rank_skin != null) {
			rank_skin.Apply(result);
		}
		if (suit_skin != null) {
			// If a sprite is already set, the suit layout is applied with overrideSprite off so
			// that sprite is kept. The flag is then restored because this layout object is shared
			// by every card built from this skin.
			bool override_sprite = suit_skin.overrideSprite;
			if (result.spriteRenderer != null && result.spriteRenderer.sprite != null) {
				suit_skin.overrideSprite = false;
			}
			suit_skin.Apply(result);
			suit_skin.overrideSprite = override_sprite;
		}

		return result;
	}
}

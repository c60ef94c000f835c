/*
 * Builds poker chips from a prefab and a list of CPlayingChipSkin parts, and saves that setup as
 * JSON. Each chip skin uses its apply condition to decide whether a part exists for a chip type
 * and color. It then either creates a new child or restyles a prefab child found by name.
 * PlayingChipSetup sets a static instance in Awake and builds chips either in a preloader-tracked
 * coroutine over two types and five colors or one at a time from Update. Each chip gets a random
 * signed score.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;


/// <summary>
/// One styled part of a chip: a base layout plus layouts selected by chip type and by chip color.
/// </summary>
[Serializable]
public class CPlayingChipSkin : CBaseExport
{
	public string						name;
	public EChipSkinApplyCondition		applyCondition;
	public CLayoutAdvanced				transformSkin;
	public CChipTypeSkin[]				chipTypeSkin;
	public CChipColorSkin[]				chipColorSkin;

	public override void ComposeJSON(ref SimpleJSON.JSONClass node)
	{
		base.ComposeJSON(ref node);

		node["name"] = name;
		node["applyCondition"] = applyCondition.Name();

		node["transformSkin"].Add(transformSkin.ExportToJSON());

		foreach (var child in chipTypeSkin) {
			node["chipTypeSkin"].Add(child.ExportToJSON());
		}

		foreach (var child in chipColorSkin) {
			node["chipColorSkin"].Add(child.ExportToJSON());
		}
	}

	public override void ParseJSON(SimpleJSON.JSONNode node)
	{
		base.ParseJSON(node);

		name = node["name"];
		// The name must match an EChipSkinApplyCondition member, or parsing throws.
		applyCondition = node["applyCondition"].Value.GetEChipSkinApplyCondition();

		transformSkin = new CLayoutAdvanced();
		// Index 0 is read because ComposeJSON writes the base layout as a one-element array.
		transformSkin.ParseJSON(node["transformSkin"][0]);

		var nodes = node["chipTypeSkin"];
		// An empty or missing list gives a zero-length array, so the lookups below return null
		// rather than throw.
		chipTypeSkin = new CChipTypeSkin[nodes.Count];
		if (nodes.Count > 0) {
			for (int i = 0; i < node["chipTypeSkin"].Count; i++) {
				nodes = node["chipTypeSkin"][i];

				var preset = new CChipTypeSkin();
				preset.ParseJSON(nodes);
				chipTypeSkin[i] = preset;
			}
		}

		nodes = node["chipColorSkin"];
		chipColorSkin = new CChipColorSkin[nodes.Count];
		if (nodes.Count > 0) {
			for (int i = 0; i < node["chipColorSkin"].Count; i++) {
				nodes = node["chipColorSkin"][i];

				var preset = new CChipColorSkin();
				preset.ParseJSON(nodes);
				chipColorSkin[i] = preset;
			}
		}
	}


	private CLayoutAdvanced FindSkin(EChipType cType)
	{
		// When several entries share a type, the first one wins.
		return chipTypeSkin.FirstOrDefault(c => c.chipType == cType);
	}

	private CLayoutAdvanced FindSkin(EChipColor cColor)
	{
		return chipColorSkin.FirstOrDefault(c => c.chipColor == cColor);
	}

	private CLayoutAdvanced FindAnySkin(EChipType cType)
	{
		return chipTypeSkin.FirstOrDefault(c => c.chipType == EChipType.any);
	}

	private CLayoutAdvanced FindAnySkin(EChipColor cColor)
	{
		return chipColorSkin.FirstOrDefault(c => c.chipColor == EChipColor.any);
	}


	/// <summary>
	/// Takes the part of the skin name before the first '|', trimmed, so "Rim | gold" gives "Rim",
	/// and returns the first direct child of parent with exactly that name. Deeper descendants are
	/// not searched. A BaseObject is added to the child if it has none, and null is returned when
	/// no child matches.
	/// </summary>
	private BaseObject FindInParent(Transform parent)
	{
		int i;
		bool found = false;
		BaseObject result = null;
		string search_name;

		string[] splitted_name = name.Split('|');
		if (splitted_name.Length > 0) {
			search_name = splitted_name[0].Trim();
		}
		else {
			search_name = name.Trim();
		}

		for (i = 0; i < parent.childCount; i++) {
			// The found flag keeps the first match even though the loop runs over all children.
			if (!found) {
				var child = parent.GetChild(i);
				if (child != null && string.Equals(child.name, search_name)) {
					found = true;
					result = child.GetComponent<BaseObject>();
					if (result == null) {
						result = child.gameObject.AddComponent<BaseObject>();
					}
				}
			}
		}
		return result;
	}


	public BaseObject CreateSkinnedChipPart(Transform parent, string add_name, EChipType cType, EChipColor cColor)
	{
		var type_skin = FindSkin(cType);
		var color_skin = FindSkin(cColor);

		BaseObject result = null;

		// The four listed conditions each require an exact type or color match, and the findName
		// variants reuse a child found by name instead of creating one. A value not listed here
		// passes without a check.
		switch (applyCondition) {
			case EChipSkinApplyCondition.ifTypeEquals:
				if (type_skin == null)
					return null;
				break;

			case EChipSkinApplyCondition.ifColorEquals:
				if (color_skin == null)
					return null;
				break;

			case EChipSkinApplyCondition.findName_ifTypeEquals:
				if (type_skin == null)
					return null;
				result = FindInParent(parent);
				break;

			case EChipSkinApplyCondition.findName_ifColorEquals:
				if (color_skin == null)
					return null;
				result = FindInParent(parent);
				break;
		}

		// Unlike the card skin, the any fallback applies after every condition, so an exact match
		// on one dimension still picks up the any layout for the other.
		if (type_skin == null) {
			type_skin = FindAnySkin(cType);
		}

		if (color_skin == null) {
			color_skin = FindAnySkin(cColor);
		}


		// Only the non-findName conditions create a new part. For the findName ones, result stays
		// null when no child matched, and the method returns null.
		if ((applyCondition != EChipSkinApplyCondition.findName_ifTypeEquals)
			&& (applyCondition != EChipSkinApplyCondition.findName_ifColorEquals)) {

			var obj = new GameObject(string.Format("chip_part_{2}_{0}_{1}", cType.Name(), cColor.Name(), add_name));
			if (parent != null) {
				obj.transform.parent = parent;
			}

			result = obj.AddComponent<BaseObject>();
		}

		if (result != null) {
			// InitBase also runs on a reused prefab child, and the layouts are then applied in the
			// order base, type, color.
			result.InitBase();

			transformSkin.Apply(result);
			if (type_skin != null) {
				type_skin.Apply(result);
			}
			if (color_skin != null) {
				color_skin.Apply(result);
			}
		}

		return result;
	}
}

[Serializable]
public class PlayingChipSetup : BaseObject
{
	/// <summary>
	/// Set in Awake, so it refers to the last PlayingChipSetup to wake.
	/// </summary>
	public static PlayingChipSetup intstance;

	private Vector3 createPos = new Vector3(-5f, -5f, 0f);
	/// <summary>
	/// Grid cursor for chips built by Update: columns run from -3 to 3, and rows count down from 1.
	/// </summary>
	public int createCountX = -3;
	public int createCountY = 1;

	public GameObject basePrefab;
	public CPlayingChipSkin[] chipSkins;

	public List<PokerChip> chips;
	public bool createRandomChip;
	public bool optimize = true;

	public int maxCreateCount = 66;
	public float timeCreation = 0.25f;

	public UILabel label;

	/// <summary>
	/// State for Update: chipType is recomputed from each score, while chipColor cycles from 1 to
	/// 5.
	/// </summary>
	private int chipType = 1;
	private int chipColor = 1;

	/// <summary>
	/// Set by CreateChips once all ten chips exist.
	/// </summary>
	[HideInInspector]
	public bool ChipCreateNow = false;

	public void Action_SetPlayingChipPrefab(CLocalStorageItem item)
	{
		Debug.Log("Action_SetPlayingChipPrefab");
		if (item.GetType() == typeof(CInternalPrefab))
		{
			basePrefab = ((CInternalPrefab)item).GetData();
		}
	}

	public override void ComposeJSON(ref SimpleJSON.JSONClass node)
	{
		base.ComposeJSON(ref node);

		if (basePrefab) {
			node["basePrefab"] = basePrefab.name;
		}

		foreach (var skin in chipSkins) {
			// Skins are keyed by name here but read back by position in ParseJSON.
			node["chipSkins"].Add(skin.name, skin.ExportToJSON());
		}

		node["maxCreateCount"].AsInt = maxCreateCount;
		node["timeCreation"].AsFloat = timeCreation;
	}

	public override void ParseJSON(SimpleJSON.JSONNode node)
	{
		base.ParseJSON(node);

		var str = node["basePrefab"].Value;

		if(str != string.Empty)
			LocalStorage.instance.LoadPrefab(node["basePrefab"].Value, Action_SetPlayingChipPrefab);

		var nodes = node["chipSkins"];
		// An empty or missing list leaves chipSkins as it was.
		if (nodes.Count > 0) {
			chipSkins = new CPlayingChipSkin[nodes.Count];

			for (int i = 0; i < node["chipSkins"].Count; i++) {
				nodes = node["chipSkins"][i];
				
				var skin = new CPlayingChipSkin();
				skin.ParseJSON(nodes);
				chipSkins[i] = skin;
			}
		}

		maxCreateCount = node["maxCreateCount"].AsInt;
		timeCreation = node["timeCreation"].AsFloat;
	}

	public GameObject CreateSkinnedChip(GameObject basePrefab, EChipType cType, EChipColor cColor)
	{
		GameObject chip;
		
		// create object

		if (basePrefab == null) {
			chip = new GameObject();
		}
		else {
			chip = GameObject.Instantiate(basePrefab) as GameObject;
		}

		chip.name = string.Format("Chip_{0}_{1}", cType.Name(), cColor.Name());

		// add primary comp

		var pc = chip.GetComponent<PokerChip>();
		if (pc == null) {
			pc = chip.AddComponent<PokerChip>();
		}

		// create children

		int skip = 0;
		int count = 0;

		// One slot per skin, in skin order; a slot stays null when that skin produced no part.
		BaseObject[] parts = new BaseObject[chipSkins.Length];

		int i = 0;
		// The lambda always returns true, so All visits every skin and acts as a loop over the
		// captured index i.
		chipSkins.All((c) => {

			parts[i] = c.CreateSkinnedChipPart(chip.transform, c.name, cType, cColor);
			if (i >= skip) {
				if (parts[i] != null)
					count++;
			}

			i++;
			return true;
		});

		// combine meshes

		optimize = false;

		if (optimize) {
			var combine = new CombineInstance[count];

			for (i = 0; i < combine.Length; i++) {
				combine[i].mesh = parts[i + skip].mf.sharedMesh;
				combine[i].transform = parts[i + skip].trans.localToWorldMatrix;
			}

			parts[skip].mf.mesh = new Mesh();
			parts[skip].mf.mesh.CombineMeshes(combine);
			parts[skip].trans.localPosition = Vector3.zero;


			// destroy unused

			for (i = skip + 1; i < parts.Length; i++) {
				if (parts[i] != null) {
					Destroy(parts[i].gameObject);
				}
			}
		}

		return chip;
	}

	void Awake()
	{
		intstance = this;
	}

	void Start()
	{
		chips = new List<PokerChip>();
	}
	
	void Preloader_CreateChips()
	{
		// Two types by five colors give ten actions named <name>.create_chip.<type>.<color>, the
		// same keys CreateChips finishes.
		for (int c = 1; c < 3; c++)
		{
			for (int k = 1; k < 6; k++)
			{
				Preloader.instance.RegisterAction(name + ".create_chip." + c + "." + k, 0.1f);
			}
		}
	}

	IEnumerator CreateChips()
	{
	for (int c = 1; c < 3; c++)
	{
		for (int k = 1; k < 6; k++)
		{
			// The parts are built for the loop type c, but SetChip below sets the type from the
			// sign of a random score, so the two can differ.
			var chip = CreateSkinnedChip(this.basePrefab, (EChipType)c, (EChipColor)k);
			chip.transform.eulerAngles = new Vector3(0, 0, 0);
			chip.transform.parent = trans;
			chip.transform.localPosition = Vector3.zero;
			chip.transform.localScale = Vector3.one;
			PokerChip pc = chip.GetComponent<PokerChip>();
			// Random.Range on ints excludes the upper bound, so scores run from -299 to 298; for
			// example, -15 gives lose with the label 15.
			int score = UnityEngine.Random.Range(-299, 299);
			pc.SetChip(score >= 0 ? EChipType.earn : EChipType.lose, (EChipColor)k);
			pc.SetScore(score);
			chips.Add(pc);
			chip.SetActive(false);
			// The coroutine waits for one frame end per chip, so the ten chips spread over ten
			// frames, and each action finishes after its wait.
			yield return new WaitForEndOfFrame();
			Preloader.instance.FinishAction(name + ".create_chip." + c + "." + k);
		}
	}
	ChipCreateNow = true;
	yield break;
	}
	
	void Update()
	{
		if (createRandomChip)
		{
			createRandomChip = false;

			int score = UnityEngine.Random.Range(-299, 299);
			// Type 1 is used for non-negative scores and type 2 for negative ones.
			chipType = score >= 0 ? 1 : 2;
			// The color is incremented before use, so the first chip gets color 2, and colors then
			// cycle 2, 3, 4, 5, 1.
			chipColor++;
			if (chipColor >= 6)
				chipColor = 1;

			var chip = CreateSkinnedChip(this.basePrefab, (EChipType)chipType, (EChipColor)chipColor);

			float tileSizeX = 256;
			float tileSizeY = 256;
			// For example, the first chip at column -3 and row 1 goes to world (-768, 256, 0)
			// before its local z is cleared and its local y raised by 20.
			createPos = new Vector3(tileSizeX * createCountX, tileSizeY * createCountY, 0);

			chip.transform.parent = trans;
			chip.transform.position = createPos;
			Vector3 pos = chip.transform.localPosition;
			pos.z = 0;
			pos.y += 20f;
			chip.transform.localPosition = pos;
			chip.transform.localScale = Vector3.one;

			PokerChip pc = chip.GetComponent<PokerChip>();
			pc.SetChip((EChipType)chipType, (EChipColor)chipColor);
			pc.SetScore(score);
			chips.Add(pc);

			createCountX++;
			// Each row holds seven columns, after which the next row is placed 256 units lower.
			if (createCountX > 3)
			{
				createCountX = -3;
				createCountY--;
			}

			if (label != null) {
				label.text = chips.Count.ToString();
			}
		}
	}
}

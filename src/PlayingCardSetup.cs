/*
 * Builds a deck of skinned playing cards from a prefab and a list of CPlayingCardSkin parts, and
 * saves that setup as JSON. On Start it registers one preloader action per rank and suit. A
 * coroutine then builds all 52 faces and 52 backs as inactive children, finishing each action as
 * its card is done, and finally invokes the CreateDeck callback. CreateSkinnedCard builds one part
 * per skin, then either merges the meshes from index 2 onward or registers every sprite part with
 * a CardRenderer. Update can also lay out single cards in a grid when createRandomCard is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;

[System.Serializable]
public class PlayingCardSetup : BaseObject {

	public GameObject basePrefab;
	public CPlayingCardSkin[] cardSkins;
	public List<PokerCard> cards;
	public List<PokerCard> temporaryBacks;
	public bool createRandomCard;
	public UILabel label;
	public System.Action CreateDeck;
	/// <summary>
	/// Index into cardSkins of the skin whose base layout CreateSkinnedBack uses and whose part is
	/// flagged in the unoptimized renderer setup; it must be below cardSkins.Length.
	/// </summary>
	public int cardBackSkin = 3;
	public bool optimize = true;

	private Vector3 createPos = new Vector3(-5f, -5f, 0f);
	/// <summary>
	/// Grid cursor for cards built by Update: columns run from -6 to 6, and rows count down from 1.
	/// </summary>
	private int createCountX = -6;
	private int createCountY = 1;
	public int maxCreateCount = 66;
	public float timeCreation = 0.25f;
	/// <summary>
	/// Rank and suit of the next card built by Update, cycling ranks 1 to 13 within suits 1 to 4.
	/// </summary>
	private int cardR = 1;
	private int cardS = 1;

	public void Action_SetPlayingCardPrefab(CLocalStorageItem item){
		// The exact type comparison means a subclass of CInternalPrefab is not accepted.
		if(item.GetType() == typeof(CInternalPrefab)){
			basePrefab = ((CInternalPrefab)item).GetData();
		}
	}

	public override void ComposeJSON(ref JSONClass node){
		base.ComposeJSON(ref node);
		if(basePrefab){
			node["basePrefab"] = basePrefab.name;
		}
		foreach(CPlayingCardSkin skin in cardSkins){
			// Skins are keyed by name here but read back by position in ParseJSON, so their order
			// is what round-trips.
			node["cardSkins"].Add(skin.name, skin.ExportToJSON());
		}
		node["maxCreateCount"].AsInt = maxCreateCount;
		node["timeCreation"].AsFloat = timeCreation;
	}

	public override void ParseJSON(JSONNode node){
		base.ParseJSON(node);
		string prefabName = node["basePrefab"].Value;
		if(prefabName != string.Empty){
			// basePrefab is set only when LocalStorage invokes this callback with a
			// CInternalPrefab.
			LocalStorage.instance.LoadPrefab(node["basePrefab"].Value, Action_SetPlayingCardPrefab);
		}
		JSONNode skinsNode = node["cardSkins"];
		// An empty or missing list leaves the current cardSkins untouched.
		if(skinsNode.Count > 0){
			cardSkins = new CPlayingCardSkin[skinsNode.Count];
			for(int i = 0; i < node["cardSkins"].Count; i++){
				JSONNode skinNode = node["cardSkins"][i];
				CPlayingCardSkin skin = new CPlayingCardSkin();
				skin.ParseJSON(skinNode);
				cardSkins[i] = skin;
			}
		}
		maxCreateCount = node["maxCreateCount"].AsInt;
		timeCreation = node["timeCreation"].AsFloat;
	}

	public GameObject CreateSkinnedCard(GameObject basePrefab, ECardRank rank, ECardSuit suit){
		GameObject card;
		if(basePrefab == null){
			card = new GameObject();
		}
		else{
			card = Instantiate(basePrefab) as GameObject;
		}
		card.name = string.Format("Card_{0}_{1}", rank.Name(), suit.Name());

		PokerCard pokerCard = card.GetComponent<PokerCard>();
		if(pokerCard == null){
			pokerCard = card.AddComponent<PokerCard>();
		}

		int skip = 2;
		int count = 0;
		BaseObject[] parts = new BaseObject[cardSkins.Length];
		int i = 0;
		// All is used as a loop: the lambda always returns true, so every skin is visited in order
		// and i stays aligned with the parts index.
		cardSkins.All(skin => {
			// An entry stays null where a skin's apply condition rejects this rank or suit.
			parts[i] = skin.CreateSkinnedCardPart(card.transform, skin.name, rank, suit);
			// Count only covers non-null parts, and the combine loop skips null parts.
			if(i >= skip && parts[i] != null){
				count++;
			}
			i++;
			return true;
		});

		CardRenderer cardRenderer = card.GetComponent<CardRenderer>();
		if(optimize){
			CombineInstance[] combine = new CombineInstance[count];
			int c = 0;
			for(i = skip; i < parts.Length; i++){
				if(parts[i] == null)
					continue;
				combine[c].mesh = parts[i].mf.sharedMesh;
				// Each part's world matrix is baked into the merged vertices.
				combine[c].transform = parts[i].trans.localToWorldMatrix;
				c++;
			}
			// The merged mesh replaces the mesh on the first non-null part from index 2, which is
			// zeroed in place; the other merged parts are destroyed after.
			int target = skip;
			while(target < parts.Length && parts[target] == null){
				target++;
			}
			if(target < parts.Length){
				parts[target].mf.mesh = new Mesh();
				parts[target].mf.mesh.CombineMeshes(combine);
				parts[target].trans.localPosition = Vector3.zero;
			}

			for(i = target + 1; i < parts.Length; i++){
				if(parts[i] != null){
					Destroy(parts[i].gameObject);
				}
			}

			// The guard keeps the p <= skip loop inside the array. Without it no renderer is
			// added, and cardRender gets whatever CardRenderer the prefab had, possibly null.
			if(parts.Length > 2){
				if(cardRenderer == null){
					cardRenderer = card.AddComponent<CardRenderer>();
				}
				for(int p = 0; p <= skip; p++){
					if(parts[p] != null){
						// Parts 0 to 2 are registered, and part 1 is flagged; part 2 may now hold
						// the merged mesh.
						cardRenderer.AddPart(parts[p].GetComponent<SpriteRenderer>(), p == 1);
					}
				}
			}
			pokerCard.cardRender = cardRenderer;
		}
		else if(parts.Length > 0){
			if(cardRenderer == null){
				cardRenderer = card.AddComponent<CardRenderer>();
			}
			for(int p = 0; p < parts.Length; p++){
				if(parts[p] == null)
					continue;
				SpriteRenderer sprite = parts[p].GetComponent<SpriteRenderer>();
				if(sprite == null)
					continue;
				// In this path the flagged part is the one at cardBackSkin, and part 0's sprite
				// also becomes the card face.
				cardRenderer.AddPart(sprite, p == cardBackSkin);
				if(p == 0){
					pokerCard.face = parts[p].GetComponent<SpriteRenderer>();
				}
			}
		}

		pokerCard.cardFlip = card.GetComponent<FlipCard>();
		pokerCard.cardDrag = card.GetComponent<CardDrag>();
		pokerCard.CreatePassColor(0.7f);
		return card;
	}

	public GameObject CreateSkinnedBack(GameObject basePrefab){
		GameObject back;
		if(basePrefab == null){
			back = new GameObject();
		}
		else{
			back = Instantiate(basePrefab) as GameObject;
		}
		back.name = "Back";

		PokerCard pokerCard = back.GetComponent<PokerCard>();
		if(pokerCard == null){
			pokerCard = back.AddComponent<PokerCard>();
		}
		pokerCard.CreateSpriteBase();
		pokerCard.InitBase();
		// Only the base layout of the skin at cardBackSkin is applied, directly to the root object
		// rather than to a child part.
		cardSkins[cardBackSkin].transformSkin.Apply(pokerCard);
		pokerCard.cardFlip = back.GetComponent<FlipCard>();
		pokerCard.cardDrag = back.GetComponent<CardDrag>();
		pokerCard.CreatePassColor(0.7f);
		return back;
	}

	public void Start(){
		cards = new List<PokerCard>();
		temporaryBacks = new List<PokerCard>();
		// Registration must come first so that each FinishAction in the coroutine matches an
		// action the preloader already knows.
		Preloader_CreateFullDeck();
		StartCoroutine(CreateFullDeck());
	}

	/// <summary>
	/// The lists are not reset here, so each call appends another 52 cards and backs, and Start
	/// must have run so that the lists exist.
	/// </summary>
	public void CreateCardsFast(){
		Preloader_CreateFullDeck();
		StartCoroutine(CreateFullDeck());
	}

	void Preloader_CreateFullDeck(){
		for(int rank = 1; rank < 14; rank++){
			for(int suit = 1; suit < 5; suit++){
				// Keys look like <name>.create_card.<rank>.<suit>; for example, rank 12 and suit 3
				// give <name>.create_card.12.3, the same key the coroutine finishes.
				Preloader.instance.RegisterAction(name + ".create_card." + rank + "." + suit, 0.1f);
			}
		}
	}

	IEnumerator CreateFullDeck(){
		// Ranks 1 to 13 and suits 1 to 4 are cast to the enums, and all 52 cards are built within
		// one frame because the loop never yields.
		for(int i = 1; i < 14; i++){
			for(int j = 1; j < 5; j++){
				GameObject card = CreateSkinnedCard(basePrefab, (ECardRank)i, (ECardSuit)j);
				// Faces are turned 180 degrees about Y while backs stay at zero, and both are left
				// inactive.
				card.transform.eulerAngles = new Vector3(0f, 180f, 0f);
				card.transform.parent = trans;
				card.transform.localPosition = Vector3.zero;
				card.transform.localScale = Vector3.one;
				PokerCard pc = card.GetComponent<PokerCard>();
				pc.SetCard((ECardRank)i, (ECardSuit)j);
				cards.Add(pc);
				card.SetActive(false);

				GameObject back = CreateSkinnedBack(basePrefab);
				back.transform.eulerAngles = Vector3.zero;
				back.transform.parent = trans;
				back.transform.localPosition = Vector3.zero;
				back.transform.localScale = Vector3.one;
				PokerCard bc = back.GetComponent<PokerCard>();
				// The back is marked with the any rank and suit and with isBackOnly, which sets it
				// apart from the faces.
				bc.SetCard(ECardRank.any, ECardSuit.any);
				bc.isBackOnly = true;
				temporaryBacks.Add(bc);
				back.SetActive(false);

				Preloader.instance.FinishAction(name + ".create_card." + i + "." + j);
			}
		}
		// CreateDeck runs only after the end of the frame in which the deck was built.
		yield return new WaitForEndOfFrame();
		if(CreateDeck != null){
			CreateDeck();
		}
	}

	void Update(){
		if(createRandomCard){
			createRandomCard = false;
			GameObject card = CreateSkinnedCard(basePrefab, (ECardRank)cardR, (ECardSuit)cardS);
			cardR++;
			// Rank 13 wraps to 1 and advances the suit, which wraps from 4 to 1, so 52 calls cover
			// every card once.
			if(cardR >= 14){
				cardR = 1;
				cardS++;
				if(cardS >= 5){
					cardS = 1;
				}
			}
			float width = 64f;
			float height = 84f;
			// For example, the first card at column -6 and row 1 is placed at world (-384, 84, 0);
			// its local z is then cleared and its local y raised by 20.
			createPos = new Vector3(width * createCountX, height * createCountY, 0f);
			card.transform.parent = trans;
			card.transform.position = createPos;
			Vector3 localPos = card.transform.localPosition;
			localPos.z = 0f;
			localPos.y += 20f;
			card.transform.localPosition = localPos;
			card.transform.localScale = Vector3.one;
			card.transform.eulerAngles = new Vector3(0f, 180f, 0f);
			card.SendMessage("Flip");
			cards.Add(card.GetComponent<PokerCard>());
			createCountX++;
			// Each row holds 13 columns, after which the next row is placed 84 units lower.
			if(createCountX > 6){
				createCountX = -6;
				createCountY--;
			}
			if(label != null){
				label.text = cards.Count.ToString();
			}
		}
	}

	IEnumerator CreateCard(){
		// Sets the flag for Update every timeCreation seconds. maxCreateCount drops only while a
		// prefab is loaded, so ticks before that are not counted; for example, 66 cards at 0.25 s
		// take at least 16.5 s.
		while(maxCreateCount > 0){
			if(basePrefab != null){
				createRandomCard = true;
				maxCreateCount--;
			}
			yield return new WaitForSeconds(timeCreation);
		}
	}
}

/*
 * Lets the player pick a table felt color from a grid of swatches, applies it live to every game
 * background, and stores it per user in PlayerPrefs. Show snapshots the on-screen color so Cancel
 * can restore it, and SaveFeltColor writes the pick only when it differs from that snapshot.
 * Swatch clicks reach HandlerFeltColor through its static Instance. Swatches are visible only once
 * the felt-color upgrade is bought, which FeltBunkingCheck requests through the bank.
 */
using UnityEngine;
using System.Collections.Generic;
using PELNOVIK.UI;
using PELNOVIK.Data;
using System.Text;
using PELNOVIK.StoreLight;
using Engine.Wrapper;

public class FeltColorElement : BaseObject
{
    public SpriteRenderer SpriteForColor;
	
	 
    public void Select()
    {	
		// Reaches the handler through its static Instance, so a HandlerFeltColor must have run
		// Awake first.
		HandlerFeltColor.Instance.SelectedColor (SpriteForColor.color);
	}
}

public class HandlerFeltColor : MonoBehaviour
{
    /// <summary>
    /// Suffix of the PlayerPrefs key; the full key is the current user name followed by this value,
    /// so each user keeps their own color.
    /// </summary>
    public string ForSave = "CurrentFeltColor";
    public static HandlerFeltColor Instance;
    public Sprite2D_Collect ScreenCollector;
    public UIGrid Grid;
	
    public GameObject Preview;
    public List<Color> ColorForWatch;
    public List<FeltColorElement> Elements;

    public Color DefaultColor;
	public GameObject GOCamera;
	
	public BackgroundGroup BK;
	public GameObject PurchaseItem;
	public int Cost;
	public TextMesh CoastLabel;

    public SpriteRenderer SettingsVie;
    public Color[] DefaultColors;

    public SpriteRenderer ShowDefaultColor;


    /// <summary>
    /// Inspector toggles checked each frame: switchColor swaps the entries at fromPos and toPos,
    /// and intitElement builds the swatch grid. Each flag clears itself, so its work runs once per
    /// setting.
    /// </summary>
    void Update()
    {
        if (switchColor)
        {
            switchColor = false;
            Color col = ColorForWatch[toPos];
            ColorForWatch[toPos] = ColorForWatch[fromPos];
            ColorForWatch[fromPos] = col;
        }
        if (intitElement)
        {
            intitElement = false;
            InitColorElements();
        }
    }

    void Awake()
    {
        Instance = this;

		// SkinType is used as an index, so DefaultColors needs one entry per skin value.
		DefaultColor = DefaultColors[(int)ScinControl.Instance.SkinType];
        ShowDefaultColor.color = DefaultColor;

		// When bank items arrive, the upgrade price replaces the Inspector Cost and its label; if
		// the item is absent, the Inspector value stays.
		BankPanelManager.instance.OnBankItemsLoaded	+= () => {
			if(Wrapper.Instance.ITEMS.ContainsKey("INAPP_UPGRADE_FELTCOLOR"))
			{
				Cost = Wrapper.Instance.ITEMS["INAPP_UPGRADE_FELTCOLOR"].price;
				CoastLabel.text = Cost.ToString();
			}
		};



        if (Preloader.instance != null)
        {
            BankPanelManager.instance.OnBankFeaturesLoaded += () =>
            {
                LoadColor();
            };
        }
    }

    /// <summary>
    /// Resets the backgrounds to the default without touching the saved value.
    /// </summary>
    public static void Logout()
    {
        if(Instance != null)
        {
            Instance.Hide ();
            Instance.SelectedColor (Instance.DefaultColor);
        }
    }

    void Start()
    {
        SelectedColor(DefaultColor);
    }

    public bool switchColor;
    public bool intitElement;

    public int fromPos = 0;
    public int toPos = 0;
    void InitColorElements()
    {
        Elements = new List<FeltColorElement>();

        for (int i = 0; i < ColorForWatch.Count; i++)
        {
			GameObject newGO = NGUITools.AddChild(Grid.gameObject, Preview);    
            newGO.transform.localScale = Vector3.one;
            newGO.name = HelpFunc.IdFormat(i.ToString());

			FeltColorElement newCard = newGO.GetComponent<FeltColorElement>();		
            newCard.SpriteForColor.color = ColorForWatch[i];
            Elements.Add(newCard);
        }
        Grid.Reposition();


    }

    /// <summary>
    /// The string needs at least three dash-separated numbers; any beyond the third are ignored,
    /// and the result is opaque.
    /// </summary>
    Color GetColor(string val)
    {
        string[] colorFromString = val.Split(new string[] { "-" }, System.StringSplitOptions.None);
        float[] str = new float[colorFromString.Length];
        for (int i = 0; i < colorFromString.Length; i++)
        {
            str[i] = System.Convert.ToSingle(colorFromString[i]);
        }

        return new Color(str[0], str[1], str[2]);
    }

    string GetStringColor(Color val)
    {
        // Example: Color(0.2, 0.5, 0.1) becomes "0.2-0.5-0.1"; alpha is not stored.
        return val.r + "-" + val.g + "-" + val.b;
    }

    public void LoadColor()
    {
        if (PlayerPrefs.HasKey(Wrapper.currentUser.Name + ForSave))
        {
            SelectedColor(GetColor(PlayerPrefs.GetString(Wrapper.currentUser.Name + ForSave)));
        }
    }
    public  void SaveFeltColor()
    {
        Hide();

        if (selected != current)
        {
            PlayerPrefs.SetString(Wrapper.currentUser.Name + ForSave, GetStringColor(selected));
            PlayerPrefs.Save();
        }
    }
    public void Cancel()
    {
        Hide();
        SelectedColor(current);
    }


    Color current;
    Color selected;
    public  void SelectedColor(Color col)
    {
        // All five background targets get the same color, so every screen shows the same felt.
        selected = col;

        SettingsVie.color = col;
        T2D.Data.BK.ColorBackground = col;
        BK.ColorBackground = col;
        GameViewManager.Instance.BK.ColorBackground = col;
        HandlerDeckScreenControl.Instnce.BK.ColorBackground = col;
    }

    public void Show()
    {
        // Snapshot of what is on screen; Cancel restores it and SaveFeltColor compares against it.
        current = T2D.Data.BK.ColorBackground;
        selected = current;

        StartBunkingCheck();
		GOCamera.SetActive(true);
	}
    public void Hide()
    {
		GOCamera.SetActive(false);
	}


	public void StartBunkingCheck()
	{
		// Without the upgrade, the purchase item shows and every swatch is hidden; once it is
		// bought, the opposite holds.
		if (WrapperManager.Instance != null && WrapperManager.Instance.STORE_MANAGER!= null && WrapperManager.Instance.STORE_MANAGER.BOUGHT != null )
		{
			PurchaseItem.SetActive ( !WrapperManager.Instance.STORE_MANAGER.BOUGHT.feltcolor);
			
            foreach (var el in Elements)
            {
                el.gameObject.SetActive(WrapperManager.Instance.STORE_MANAGER.BOUGHT.feltcolor);
            }
		}
	}

    /// <summary>
    /// Blocks a second purchase request while one is still waiting for its callback.
    /// </summary>
    bool start = false;
    public void FeltBunkingCheck()
	{
		if(start)
			return;

		if (BankPanelManager.instance != null) 
		{
			start = true;
			BankPanelManager.instance.purchaseInApp("INAPP_UPGRADE_FELTCOLOR", Cost,Cost, 
			                                        delegate(ErrorWrapper error, bool bol) {
				start = false;
				// Only success with the second flag set marks the upgrade bought and reveals the
				// swatches; any other result just clears the guard.
				if(error.IsSuccess  && bol)
				{
					WrapperManager.Instance.STORE_MANAGER.BOUGHT.feltcolor  = true;
					
					this.StartBunkingCheck();		
				}
			});
		}
	}

}

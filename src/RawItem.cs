/*
 * Builds one shop entry from a store listing. The constructor shortens and wraps the title, parses
 * the localized price string into a float, strips the prefix from the id and looks up the entry's
 * position in BankPanelManager.productIds. Sold state is read back from the store manager's
 * bought-feature flags each time getSold runs. StoreKeys holds the product keys and the prefix
 * that BankPanelManager adds and GetClearKey removes.
 */
using System;
using UnityEngine;
using System.Text.RegularExpressions;
using Engine.Wrapper;

[Serializable]
public class RawItem {

	public string itemTitle;
	public float itemPrice;
	public int itemDiamonds;
	public string objectID;
	public int indexID;
	public string currencyCode; // currency format ie "USD"
	/// <summary>
	/// Written only by setSold, from the bought flags.
	/// </summary>
	private bool soldFlag;

    /// <summary>
    /// The price text exactly as the store gave it, kept for display while itemPrice holds the
    /// parsed number.
    /// </summary>
    public string outPrice;

    public RawItem( string _title, string _price, string _id, string _currencyCode )
    {
		try
		{
            outPrice = _price;
            
            // Text from the first '(' onwards is dropped and the rest trimmed: "Abc Def (Xyz)"
            // becomes "Abc Def".
            int cutIndex = _title.IndexOf('(');
			if( cutIndex != -1 )
			{
				itemTitle = _title.Substring(0, _title.Length - (_title.Length - cutIndex) ).Trim();
			}
			else
			{
				itemTitle = _title;
			}
			// Titles longer than 11 characters get a line break before their last space: "Four
			// Color Deck" becomes "Four Color" and " Deck" on two lines.
			if( itemTitle.Length > 11 )
			{
				for( int i=itemTitle.Length-1; i>=0  ; i-- )
				{
					if( itemTitle[i] == ' ' )
					{
						itemTitle = itemTitle.Insert( i, "\n");
						break;
					}	
				}
			}


			// Retrieve digits only from price
			Regex digitsOnly = new Regex(@"[0-9.,:\\s]");
			// The regex deletes digits and the separators it lists, leaving the currency text;
			// that text, trimmed, is then cut out of _price.
			string price = _price.Replace( digitsOnly.Replace(_price, string.Empty).Trim(), string.Empty);
			price = price.Replace(" ", string.Empty);
			// No-break spaces, used as group separators in some locales, are removed as well.
			price = price.Replace('\u00A0'.ToString(), string.Empty);
			price = price.TrimEnd('.');

			string floatPart = string.Empty;

			bool cutDone = false;
			string tmp = string.Empty;
			// Walks from the right: digits up to the first non-digit are taken as the fraction,
			// every later digit joins the integer part, and all other separators are dropped.
			// "1,234.56" gives "1234.56"; "1.234,56" gives "1234.56" as well. Three digits
			// there are a thousands group, not a fraction: "1,200" gives "1200".
			for (int c = price.Length-1; c>=0  ; c-- )
			{
				char etr = price[c];
				if( !cutDone )
				{
					if(char.IsDigit(etr) && etr != '.' && etr != ',' )
					{
						tmp += etr;
					}
					else if( tmp.Length == 3 )
					{
						cutDone = true;
					}
					else
					{
						floatPart = HelpFunc.Reverse(tmp);
						tmp = string.Empty;
						cutDone = true;
					}
				}
				else
				{
					if( char.IsDigit(etr) )
					{
						tmp += etr;
					}
				}
			}
			// With no separator the fraction stays empty: "99" gives "99." and parses as 99.
			// "0.99" gives "0.99".
			price = HelpFunc.Reverse(tmp)+"."+floatPart;
	
            // float.Parse uses the invariant culture, so the dot written above is always read as a
            // decimal point.
            itemPrice = float.Parse(price, System.Globalization.CultureInfo.InvariantCulture);
			
			// The first prefix.Length characters are dropped and the rest upper-cased:
			// "android_inapp_upgrade_feltcolor" becomes "INAPP_UPGRADE_FELTCOLOR".
			if( StoreKeys.prefix.Length > 0 && _id.IndexOf(StoreKeys.prefix) >= 0 )
			{
				_id = _id.Substring( StoreKeys.prefix.Length, _id.Length - StoreKeys.prefix.Length );
			}	
			_id = _id.ToUpper();
			objectID = _id;
			itemDiamonds = 250;
			soldFlag = false;
			currencyCode = _currencyCode;

			// получаем индекс продукта
			indexID = BankPanelManager.instance.getProductIndex(objectID);


		}
		catch( Exception ex )
		{
			if( ex != null ){
				if( ex.Message != null )
					NGUI_CreatePopup.instance.CreatePopup("ERROR Message ", ""+_price+"\n"+ex.Message, "OK" );
				if( ex.StackTrace != null )
					NGUI_CreatePopup.instance.CreatePopup("ERROR StackTrace ", ""+_price+"\n"+ex.StackTrace, "OK" );
			}
			else
				NGUI_CreatePopup.instance.CreatePopup("RawItem ERROR ", ""+_price+"\nEx is null", "OK" );
		}
	}

    public void setSold()
    {
        BoughtFeatures flags = WrapperManager.Instance.STORE_MANAGER.BOUGHT;
        // Starts from true, so an id matched by no case below counts as sold; the listed upgrades
        // copy their bought flag.
        soldFlag = true;
        switch (objectID)
        {
            // Diamond bundles are never marked sold, so they can be bought again.
            case StoreKeys.INAPP_Diamonds_10:
            case StoreKeys.INAPP_Diamonds_50:
            case StoreKeys.INAPP_Diamonds_200:
            case StoreKeys.INAPP_Diamonds_500:
            case StoreKeys.INAPP_Diamonds_2000:
            case StoreKeys.INAPP_Diamonds_10000:
                soldFlag = false; 
                break;
            case StoreKeys.INAPP_Pineapple:
                soldFlag = flags.pineapple;
                break;
            case StoreKeys.INAPP_PremiumPack:
                soldFlag = flags.premium;
                break;
            case StoreKeys.INAPP_Crisscross:
                soldFlag = flags.crisscross;
                break;
            case StoreKeys.INAPP_DeckAllin:
                soldFlag = flags.deckAllin;
                break;
            case StoreKeys.INAPP_DeckFourColor:
                soldFlag = flags.fourcolordesk;
                break;
            case StoreKeys.INAPP_PlayerStats:
                soldFlag = flags.oppstat; // at the moment the flag name is different
                break;
            case "INAPP_UPGRADE_FANTASYLAND":
                soldFlag = flags.fantasy;
                break;
            case StoreKeys.INAPP_FeltColor:
                soldFlag = flags.feltcolor;
                break;
            case "INAPP_UPGRADE_THREEFOURPLAYERS":
                soldFlag = flags.threefourhanded;
                break;
            
        }
    }

	/// <summary>
	/// soldFlag is recomputed on every call, so a purchase shows once the store manager's BOUGHT
	/// flags change.
	/// </summary>
	public bool getSold()
	{
        setSold(); // установили статус продукта

	    return soldFlag;
    }

    
}



[Serializable]
public class StoreKeys
{
    /// <summary>
    /// Always "android_"; the setter discards any value.
    /// </summary>
    public static string prefix
    {
        get { return "android_"; }
        private set { }
    }
	public const string INAPP_PremiumPack = "INAPP_UPGRADE_PREMIUMPACK";
    public const string INAPP_DeckAllin = "INAPP_UPGRADE_ALLINDECK";
    public const string INAPP_DeckFourColor = "INAPP_UPGRADE_FOURCOLORDECK";
    public const string INAPP_PlayerStats = "INAPP_UPGRADE_OPPONENTSTAT";
    public const string INAPP_FeltColor = "INAPP_UPGRADE_FELTCOLOR";
    public const string INAPP_Multiplayer = "INAPP_UPGRADE_THREEFOURPLAYERS"; 
    public const string INAPP_Pineapple = "INAPP_UPGRADE_PINEAPPLE"; 
    public const string INAPP_Crisscross = "INAPP_UPGRADE_CRISSCROSS";
    public const string INAPP_Fantasyland = "INAPP_UPGRADE_FANTASYLAND";
    public const string INAPP_Diamonds_10 = "OFC_INAPP_BUNDLE_DIAMONDS_10";
    public const string INAPP_Diamonds_50 = "OFC_INAPP_BUNDLE_DIAMONDS_50";
    public const string INAPP_Diamonds_200 = "OFC_INAPP_BUNDLE_DIAMONDS_200";
    public const string INAPP_Diamonds_500 = "OFC_INAPP_BUNDLE_DIAMONDS_500";
    public const string INAPP_Diamonds_2000 = "OFC_INAPP_BUNDLE_DIAMONDS_2000";
	public const string INAPP_Diamonds_10000 = "OFC_INAPP_BUNDLE_DIAMONDS_10000";


	/// <summary>
	/// Drops the first prefix.Length characters and upper-cases the rest:
	/// "android_ofc_inapp_bundle_diamonds_50" gives "OFC_INAPP_BUNDLE_DIAMONDS_50". Substring
	/// throws for keys shorter than the prefix.
	/// </summary>
	public static string GetClearKey( string key )
	{
		string retKey = key;
		retKey = retKey.Substring( prefix.Length, ( retKey.Length - prefix.Length ) );
		retKey = retKey.ToUpper();
		return retKey;		
	}

}

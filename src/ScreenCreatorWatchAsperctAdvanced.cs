/*
 * Editor helper driven by three checkboxes, each running one action on the next Update and then
 * clearing itself. newTest parses the price text in _price into a number, putting the cleaned text
 * in clearly and the result in itemPrice. addIfEmpty rebuilds screens and screensOld from Root and
 * everything below it. addUpdateParams then uses those lists to add missing aspect-ratio layouts
 * copied from existing ones.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;

[ExecuteInEditMode()]
public class ScreenCreatorWatchAsperctAdvanced : MonoBehaviour
{
    public bool addIfEmpty = false;

    public GameObject Root;

    public List<LayoutByAspectRatioAdvanced> screens;
    public List<LayoutByAspectRatio> screensOld;

    public bool addUpdateParams = false;

	public bool newTest= false;
	public string _price;
	public string itemPrice;
	public string clearly;

	string GetStringAsBytes (string str)
	{
		// Writes each character's code in decimal followed by an underscore; for example, "ab"
		// gives "97_98_".
		string res = string.Empty;
		foreach (char ch in str) {
			res += Convert.ToString ((int)ch)+"_";
		}
		return res;
	}

    void Update()
    {
		if (newTest) {		
			newTest = false;
			Regex clearlyReg = new Regex ("[0-9.,:\\\\s]");
			// The inner Replace keeps only the characters outside the pattern and trims them. That
			// run is then removed from _price wherever it appears as one piece. Example:
			// "$1,299.00" leaves "$", so clearly becomes "1,299.00".
			clearly = _price.Replace(clearlyReg.Replace(_price, string.Empty).Trim (), string.Empty);
			clearly = clearly.Replace(" ", string.Empty);
			// Character 160 is the no-break space, which the Replace(" ") above does not remove.
			clearly = clearly.Replace (((char)160).ToString(), string.Empty);
			clearly = clearly.TrimEnd('.');

			string digit=string.Empty;
			bool fl=false;
			string fractional = string.Empty;
			// Walks from the end. Digits up to the first separator become the decimal part. After
			// that, separators are skipped and only digits are kept. For example, "1,299.00" gives
			// "1299.00", and "1.299.000,50" gives "1299000.50". Three digits there are a thousands
			// group, not a fraction: "1,200" gives "1200".
			for (int i = clearly.Length - 1; i >= 0; i--) 
			{
				var c=clearly[i];
				if (!fl) {
					// IsDigit already excludes '.' and ','. Any other non-digit left over, such as
					// a symbol, also ends the decimal part.
					if (Char.IsDigit(c) && c!= '.' && c!= ',')		
						fractional += c;
					else if (fractional.Length == 3)
						fl = true;
					else {
						digit = HelpFunc.Reverse(fractional);
						fractional = string.Empty;
						fl = true;
					}
				} else {
					if (Char.IsDigit(c))
						fractional += c;
				}
			}
			// When no separator is met, digit stays empty and the text ends in a bare period:
			// "1299" becomes "1299.".
			clearly = HelpFunc.Reverse(fractional) + "." + digit;
			// The invariant culture makes the period the decimal point; ToString then formats with
			// the current culture.
			itemPrice=float.Parse(clearly, System.Globalization.CultureInfo.InvariantCulture).ToString();
		}

        if (addIfEmpty)
        {            
            addIfEmpty = false;
            // The lists are replaced, not appended to, so each run reflects the hierarchy under
            // Root at that moment, with Root's own component first.
            screens = new List<LayoutByAspectRatioAdvanced>();
            LayoutByAspectRatioAdvanced lByAspsctRation=Root.GetComponent<LayoutByAspectRatioAdvanced>();
            if ( lByAspsctRation != null)
            {
               screens.Add(lByAspsctRation);
            }
            FindAll(Root);


            screensOld = new List<LayoutByAspectRatio>();
            LayoutByAspectRatio lByAspsctRation2= Root.GetComponent<LayoutByAspectRatio>();
            if (lByAspsctRation2 != null)
            {
                screensOld.Add(lByAspsctRation2);
            }
            FindAllOld(Root);
        }

        if (addUpdateParams)
        {
            addUpdateParams = false;

            // Works on the lists built by addIfEmpty. The loop re-reads Count, so clones added
            // here are visited too, but their values 0, 3 and 5 never trigger another copy. The
            // Any checks prevent duplicates on repeated runs. Example: layouts [1, 2] become [1,
            // 2, 0, 5, 3].
            foreach (var item in screens)
            {
                for (int i = 0; i < item.aspectRatioLayouts.Count; i++ )
                {
                    // Value 1 is the source for both 0 and 5. In ASPECT_RATIO, 0 is BASE_1024x768
                    // and 1 is ASPECT_RATIO_16x9; 3 and 5 have no name there.
                    if (item.aspectRatioLayouts[i].aspectRatio == 1)
                    {
                        if (!item.aspectRatioLayouts.Any(l => l.aspectRatio == 0))
                        {
                            var clonedValue = item.aspectRatioLayouts[i].Copy();
                            clonedValue.aspectRatio = 0;
                            item.aspectRatioLayouts.Add(clonedValue);
                        }                        
                    }

                    if (item.aspectRatioLayouts[i].aspectRatio == 2)
                    {
                        if (!item.aspectRatioLayouts.Any(l => l.aspectRatio == 3))
                        {
                            var clonedValue = item.aspectRatioLayouts[i].Copy();
                            clonedValue.aspectRatio = 3;
                            item.aspectRatioLayouts.Add(clonedValue);
                        }           
                    }

                    if (item.aspectRatioLayouts[i].aspectRatio == 1)
                    {
                        if (!item.aspectRatioLayouts.Any(l => l.aspectRatio == 5))
                        {
                            var clonedValue = item.aspectRatioLayouts[i].Copy();
                            clonedValue.aspectRatio = 5;
                            item.aspectRatioLayouts.Add(clonedValue);
                        }
                    }
                }
            }


            // The same copying is applied to the older LayoutByAspectRatio components.
            foreach (var item in screensOld)
            {
                for (int i = 0; i < item.aspectRatioLayouts.Count; i++)
                {
                    if (item.aspectRatioLayouts[i].aspectRatio == 1)
                    {
                        if (!item.aspectRatioLayouts.Any(l => l.aspectRatio == 0))
                        {
                            var clonedValue = item.aspectRatioLayouts[i].Copy();
                            clonedValue.aspectRatio = 0;
                            item.aspectRatioLayouts.Add(clonedValue);
                        }
                    }

                    if (item.aspectRatioLayouts[i].aspectRatio == 2)
                    {
                        if (!item.aspectRatioLayouts.Any(l => l.aspectRatio == 3))
                        {
                            var clonedValue = item.aspectRatioLayouts[i].Copy();
                            clonedValue.aspectRatio = 3;
                            item.aspectRatioLayouts.Add(clonedValue);
                        }
                    }

                    if (item.aspectRatioLayouts[i].aspectRatio == 1)
                    {
                        if (!item.aspectRatioLayouts.Any(l => l.aspectRatio == 5))
                        {
                            var clonedValue = item.aspectRatioLayouts[i].Copy();
                            clonedValue.aspectRatio = 5;
                            item.aspectRatioLayouts.Add(clonedValue);
                        }
                    }
                }
            }
        }
    }

    void FindAll(GameObject r)
    {                
       // Depth-first: a child's descendants are added before the child itself, so deeper
       // components come earlier in the list.
       foreach (Transform child in r.transform)
       {
           if (child.childCount != 0)
           {
               FindAll(child.gameObject);
           }
           var res = child.GetComponent<LayoutByAspectRatioAdvanced>();
           if (res != null)
           {
               screens.Add(res);
           }           
       }
    }

    void FindAllOld(GameObject r)
    {
        foreach (Transform child in r.transform)
        {
            if (child.childCount != 0)
            {
                FindAllOld(child.gameObject);
            }
            var res = child.GetComponent<LayoutByAspectRatio>();
            if (res != null)
            {
                screensOld.Add(res);
            }
        }
    }
}

/*
 * Editor helper. FontSize sets every TextMesh below to character size 4 and multiplies its font
 * size by 2.5, rounded up, also writing the new size into any LayoutByAspectRatioAdvanced layouts.
 * Watch checks that rounding against Etalons.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class TextmeshTextSize : MonoBehaviour
{
	public string[] Answers2;
	public bool Watch;
	public int[] Etalons = new int [] {15, 18, 20, 23, 26, 28, 31, 33, 36, 38, 41, 43, 45, 49, 50, 54, 55, 59, 60, 63, 65, 69, 71, 73, 76};
	public bool FontSize;
    void Update()
    {
		if (FontSize) {
			FontSize = false;
			TextMesh[] textObjets=gameObject.GetComponentsInChildren<TextMesh>();
			foreach (var obj in textObjets) {
				obj.characterSize=4;
				// Truncating and adding one when a fraction remains rounds up: 15 gives 37.5, then
				// 38. Each run multiplies again, so a second run turns 38 into 95.
				double val = obj.fontSize * 2.5;
				int newVal = (int)System.Math.Truncate(val);
				if (val != newVal) {
					newVal++;
				}
				obj.fontSize = newVal;

				LayoutByAspectRatioAdvanced lByAspsctRation=obj.gameObject.GetComponent<LayoutByAspectRatioAdvanced>();
				if ( lByAspsctRation != null)
				{	
					foreach (var aspect in lByAspsctRation.aspectRatioLayouts) {
						aspect.overrideMeshTextFontSize=true;
						aspect.meshTextFontSize=newVal;						
					}
					lByAspsctRation.update=false;
					lByAspsctRation.update=true;
				}
			}
		}

		if (Watch) {
			Watch = false;
			Answers2 = new string[Etalons.Length];
			int forCount = 0;
			int i = 6;
			forCount = 0;
			for (; i<=30; i++) {
				double val = i * 2.5;
				int newVal = (int)System.Math.Truncate(val);
				if (val != newVal) {
					newVal++;
				}
				// i covers 25 sizes, 6 to 30, matching Etalons' 25 entries by index. A match
				// writes "+"; otherwise the stored and computed values are written.
				Answers2 [forCount] = i + " " + (Etalons [forCount] == newVal ? "+" : Etalons [forCount] + " "+ newVal) ;
				forCount++;
			}
			
		}
    }
}

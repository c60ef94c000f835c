/*
 * Reveals a set of widgets and objects after a delay: Awake hides them all and sets each widget to
 * alpha 0, Start begins the showAfter countdown, and when it ends Update activates everything and
 * fades the widgets in over showTime.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class NGUI_ShowWigetsOnStart : MonoBehaviour {
	
	public UIWidget[] widgets;
	public GameObject[] nonWidgets;
	
	private List<Color> initialColors;
	private List<Color> zeroColors;
	
	CTimer tShowAfter;
	public float showAfter = 2f;
	
	CTimer tShow;
	public float showTime = 0.5f;
	
	void Awake()
	{
		initialColors = new List<Color> ();
		zeroColors = new List<Color> ();

		if (widgets == null)
		{
			Debug.Log("widgets = null, "+this.name);
		}
		else if (widgets.Length < 1)
		{
			Debug.Log("widgets.Length = 0, "+this.name);
		}
		else
		{	
			Debug.Log("widgets.start.Length = "+widgets.Length+", "+this.name);
			
			widgets.All( w => 
			{
				// The target colour is stored with alpha forced to 1, so a widget that was partly
				// transparent ends fully opaque.
				Color SColor = w.color;
				SColor.a = 1;
				initialColors.Add( SColor );
				
				SColor.a = 0;
				w.color = SColor;
				zeroColors.Add( SColor );
				return true;
			} );

			Debug.Log("widgets.end.Length = "+widgets.Length+", "+this.name);
		}

		tShowAfter = new CTimer();
		tShow = new CTimer();

		Show(false);

		Debug.Log( string.Format("Widgets {0}, colors {1}/{2}", widgets.Length, initialColors.Count, zeroColors.Count) );
	}

	public void Start()
	{
		tShowAfter.Start(showAfter);
	}
	
	private void Show (bool show)
	{
		int i=0;
		for (; i<widgets.Length; i++)
		{
			widgets[i].gameObject.SetActive( show );
		}

		i = 0;
		for (; i<nonWidgets.Length; i++)
		{
			nonWidgets[i].SetActive( show );
		}
	}
	
	void Update()
	{
		if ( tShowAfter.Update (Time.deltaTime) )
		{
			tShow.Start(showTime);
			Show(true);
		}
		
		if ( tShow.enabled )
		{
			tShow.Update(Time.deltaTime);
			
			// Colours are interpolated by tShow.w, so a w of 0.5 gives alpha 0.5.
			for ( int i=0; i<widgets.Length; ++i )
			{
				widgets[i].color = Color.Lerp( zeroColors[i], initialColors[i], tShow.w );					
			}
		}
	}
}

/*
 * Fades every SpriteRenderer and TextMesh under rootObjectToSearch, or under this object when none
 * is set, by setting their alpha. Collect gathers the components, the alpha setter writes the
 * value to each one, and a fade timer made by ShowWithAlphaFadeToOne or DisableWithAlphaFadeToZero
 * drives alpha from Update. It runs in edit mode too, where the collect and testAlpha toggles act
 * as inspector buttons.
 */
using UnityEngine;
using System.Linq;

[ExecuteInEditMode]
public class Sprite2D_Collect : MonoBehaviour {

	public GameObject rootObjectToSearch;
	public SpriteRenderer[] sprites;
	public TextMesh[] texts;
	public bool collect;
	public bool testAlpha;
	public float testAlphaValue = 0.5f;
	public bool noRecollect;
	
	private CTimer fadeTimer;
	private float m_alpha;
	private Color m_color = Color.white;

	public float alpha
	{
		get
		{
			return m_alpha;
		}

		set
		{
			m_alpha = value;
			bool needCollect = false;
			Color c;
			if ( sprites != null )
			{
				sprites.All(s => 
				{ 
					// A destroyed entry is skipped and flags the arrays for recollection on the
					// next Update.
					if (s == null)
					{
						needCollect = true;
						return true;
					}
					
					c = s.color;
					c.a = m_alpha;
					s.color = c;
					return true;
				});
			}

			if ( texts != null )
			{
				texts.All(t => 
				{ 
					if (t == null)
					{
						needCollect = true;
						return true;
					}
					
					c = t.color;
					c.a = m_alpha;
					t.color = c;
					return true;
				});
			}

			if (needCollect)
			{
				collect = true;
			}
		}
	}

	void Start()
	{		
		Collect ();
	}

	void Update()
	{
		if (collect) 
		{
			collect = false;
			Collect();
		}

		if (testAlpha) 
		{
			testAlpha = false;
			alpha = testAlphaValue;
		}

		if ( fadeTimer != null && fadeTimer.enabled ) 
		{
			fadeTimer.Update (Time.deltaTime);
			alpha = fadeTimer.w;
		}
	}
	
	public void Collect()
	{
		if ( noRecollect )
		{
			return;
		}

		if ( rootObjectToSearch != null )
		{
			// GetComponentsInChildren skips inactive objects by default, so components under
			// hidden children are not gathered.
			sprites = rootObjectToSearch.GetComponentsInChildren<SpriteRenderer>();
			texts = rootObjectToSearch.GetComponentsInChildren<TextMesh>();
		}
		else
		{
			sprites = this.gameObject.GetComponentsInChildren<SpriteRenderer>();
			texts = this.gameObject.GetComponentsInChildren<TextMesh>();
		}
	}

    
    public CTimer ShowWithAlphaFadeToOne(float showTime, System.Action callback = null)
	{
		// Does nothing and returns null when the target is already active.
		if (rootObjectToSearch != null) 
		{
			if (rootObjectToSearch.activeSelf)
			{
				return null;
			}
		} 
		else 
		{
			if (this.gameObject.activeSelf)
			{
				return null;
			}
		}

		if (showTime < 0) 
		{
			//negative value: default time
			showTime = ScreenExtentions.defaultShowTime;
		}
			
		if (rootObjectToSearch != null) 
		{
			rootObjectToSearch.SetActive (true);
		} 
		else 
		{
			this.gameObject.SetActive (true);
		}

		alpha = 0;
			
		fadeTimer = new CTimer (callback);
		fadeTimer.Start (showTime);
		// Calling Update here applies the first fade step in this same frame.
		Update ();
		return fadeTimer;
	}
	
	public CTimer DisableWithAlphaFadeToZero(float showTime, System.Action callback )
	{
		if (showTime < 0) 
		{
			//negative value: default time
			showTime = ScreenExtentions.defaultShowTime;
		}

		// When the reverse fade ends, the callback runs first and then the target is deactivated.
		fadeTimer = new CTimer (() => 
		{
			if ( callback != null )
			{
				callback();
			}

			if (rootObjectToSearch != null) 
			{
				rootObjectToSearch.SetActive (false);
			} 
			else 
			{
				this.gameObject.SetActive (false);
			}
			
		} );
		fadeTimer.StartReverse (showTime);
		return fadeTimer;
	}
}

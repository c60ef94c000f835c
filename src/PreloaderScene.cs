/*
 * Shows a logo chosen by screen height, then loads a scene in the background while driving a
 * progress bar and a percentage label. Start makes the logo opaque, waits logoShowTime and begins
 * the load with activation held back. Update reads the progress each frame. Once progress counts
 * as complete, it fades the logo, bar and label out, and allows scene activation when the logo
 * fade ends.
 */
using UnityEngine;
using System.Collections;

public class PreloaderScene : MonoBehaviour
{
    public UILabel progressText;
    public UIStretch progressBar;
    private AsyncOperation op;

    private int prevProgress = 0;
    private int curProgress = 0;

    public SpriteRenderer CurrLogo;
    public Sprite iPhoneLogo;
    public Sprite iPadLogo;
    public float logoShowTime = 0.25f;
    public int loadLevel = 1;

    void Awake()
    {
        DisableSystemUI.DisableNavUI();
		PlayerPrefs.SetInt("PokerFace.Screen.width", Screen.width);
		PlayerPrefs.SetInt("PokerFace.Screen.height", Screen.height);


        // Screens taller than 799 pixels get the larger logo, anchored nearer the top.
        if (Screen.height > 799)
        {
            UIAnchor anchor = CurrLogo.GetComponent<UIAnchor>();
            if (anchor != null)
            {
                anchor.relativeOffset = new Vector2(anchor.relativeOffset.x, 0.05f);
            }
            CurrLogo.sprite = iPadLogo;
        }
        else
        {
            UIAnchor anchor = CurrLogo.GetComponent<UIAnchor>();
            if (anchor != null)
            {
                anchor.relativeOffset = new Vector2(anchor.relativeOffset.x, 0.1f);
            }
            CurrLogo.sprite = iPhoneLogo;
        }        
    }

    void OnDestroy()
    {

    }

    IEnumerator Start()
    {
		if (CurrLogo != null) 
		{
			Color c = CurrLogo.color;
			c.a = 1;
			CurrLogo.color = c;
		}

		yield return new WaitForSeconds (logoShowTime);

        op = Application.LoadLevelAsync(loadLevel);

        // With activation held, Unity stops progress at 0.9 and isDone stays false until
        // activation is allowed.
        op.allowSceneActivation = false;
        yield return op;
        Debug.Log("yield");
    }

    void Update()
    {
        if (op != null)
        {
            // Scaling by 1.13 lets the held-back maximum reach full: 0.9 × 1.13 ≈ 1.017, clamped
            // to 1. That fills the bar and starts the fade.
            float val = Mathf.Min(1, op.progress * 1.13f);
            Debug.Log(val + " - " + op.isDone + " - " + op.progress);
            if (op.isDone) val = 1;

            if (progressBar != null)
            {
                Vector2 size = progressBar.relativeSize;
                size.x = val;
                progressBar.relativeSize = size;
            }

            if (progressText != null)
            {
                // The label is rewritten only when the whole-number percentage changes.
                prevProgress = curProgress;
                curProgress = (int)(val * 100);
                if (prevProgress != curProgress)
                {
                    progressText.text = curProgress + "%";
                }
            }

            if (val >= 1)
            {
                // Disabling the component stops Update, so the fade-out branch runs once.
                enabled = false;


                if (CurrLogo != null)
                {
                    // Scene activation is tied to the end of the logo fade, so the switch comes
                    // after the logo has disappeared.
                    TweenAlpha.Begin(CurrLogo.gameObject, logoShowTime, 0).onFinished.Add(new EventDelegate(()=>
                        {
                            op.allowSceneActivation = true;
                        }));
                }
                
                if (progressBar != null)
                {
                    TweenAlpha.Begin(progressBar.gameObject, logoShowTime, 0);
                }
                
                if (progressText != null)
                {
                    TweenAlpha.Begin(progressText.gameObject, logoShowTime, 0);
                }
            }
        }
    }
}

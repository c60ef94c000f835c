/*
 * Scales a sprite object per axis so that its sprite spans the screen size from LayoutManager,
 * then removes itself in play mode; in the editor, TryScale runs it again. The string fields only
 * display the measured sizes in the inspector.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class ScaleGOByScreenSize : MonoBehaviour
{
    public bool TryScale = false;

    public bool ScaleX = true;
    [SerializeField]
    bool _scaleY = true;

    public Vector3 _currScale;

    public bool UseAdditionScale = false;
    public Vector2 AdditionScale;

    public string q="info log";
    public string textureSize;
    public string screenSize;
    public string scaleSize;

    void Start()
    {
        _currScale = gameObject.transform.localScale;
        ScaleNow();
    }

    void Update()
    {
        if (TryScale)
        {
            TryScale = false;
            ScaleNow();
        }
    }

    void ScaleNow()
    {
        SpriteRenderer _spriteRenderer = gameObject.GetComponent<SpriteRenderer>();

        if (_spriteRenderer != null)
        {
            if (LayoutManager.instance != null)
            {
                    float width = _spriteRenderer.sprite.bounds.size.x;
                    float height = _spriteRenderer.sprite.bounds.size.y;
                    textureSize = (width) + "x" + (height);

                    float worldScreenWidth = LayoutManager.instance.sw;
                    float worldScreenHeight = LayoutManager.instance.sh;
                    // Both sizes are doubled when either one is under 640. Example: a 480x320
                    // screen becomes 960x640, so a sprite measuring 9.6 by 6.4 units at scale 1
                    // gets a scale of 100 by 100.
                    if (worldScreenWidth < 640 || worldScreenHeight < 640)
                    {
                        worldScreenWidth *= 2;
                        worldScreenHeight *= 2;
                    }

                    float width2 = worldScreenWidth / width;
                    float height2 = worldScreenHeight / height;
                    screenSize = (LayoutManager.instance.sw) + "x" + (LayoutManager.instance.sh);
                    scaleSize = (width2) + "x" + (height2);

                    // Each axis takes the computed ratio when its flag is on, and otherwise the
                    // scale read in Start. With UseAdditionScale, that value is then multiplied by
                    // AdditionScale on the same axis. z is always 1.
                    gameObject.transform.localScale = new Vector3(UseAdditionScale ? (ScaleX ? width2 : _currScale.x) * AdditionScale.x : ScaleX ? width2 : _currScale.x,
                    UseAdditionScale ? (_scaleY ? height2 : _currScale.y) * AdditionScale.y : _scaleY ? height2 : _currScale.y, 1);

				if (Application.isPlaying) 
					Destroy (this);
			}
        }
        else
        {
            Debug.Log("USE ONLY FOR SPRITE RENDERER !!!");
        }        
    }
}

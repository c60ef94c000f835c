/*
 * Sets a BoxCollider's size to the screen size from LayoutManager on the chosen x and/or y axis,
 * keeping the other axes from the size read in Start. In play mode the component destroys itself
 * after the first resize; in the editor it stays, and ticking _tryScale resizes again.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class ScaleColliderByScreenSize : BaseObject
{
    [SerializeField]
    bool _tryScale = false;

    [SerializeField]
    bool _scaleX = true;

    [SerializeField]
    bool _scaleY = true;

    private Vector3 _currScale;

    private BoxCollider _coll = null;

    void Start()
    {
        _coll = gameObject.GetComponent<BoxCollider>();
        if (_coll != null)
        {
            _currScale = _coll.size;
        }

        ScaleNow();
    }

    void Update()
    {
        if (_tryScale)
        {
            _tryScale = false;
            ScaleNow();
        }
    }

    void ScaleNow()
    {                
        if (_coll == null)
        {
            _coll = gameObject.GetComponent<BoxCollider>();
        }

        if (_coll!=null)
        {
            // With no LayoutManager instance nothing changes and the component stays, so in play
            // mode only _tryScale retries it.
            if (LayoutManager.instance != null)
            {
                var newScale = _currScale;

                if (_scaleX)
                {
                    newScale.x = LayoutManager.instance.sw;
                }

                if (_scaleY)
                {
                    newScale.y = LayoutManager.instance.sh;
                }

                _coll.size = newScale;

                if (Application.isPlaying)
                    Destroy(this);
            }
        }
        else
        {
            Debug.Log("USE ONLY FOR BoxCollider !!!");
        }        
    }
}

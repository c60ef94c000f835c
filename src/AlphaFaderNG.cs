/*
 * Sets one alpha value on every active TextMesh and SpriteRenderer under this object each frame
 * and keeps their RGB. Start collects those children and applies alphaStart. setAlpha only stores
 * the value, and the next Update writes it. Children added later are not faded until
 * refreshChildren runs again.
 */
using UnityEngine;
using System.Linq;

public class AlphaFaderNG : MonoBehaviour
{
    public float alphaStart;
    float alpha;

    TextMesh[] labels;
    SpriteRenderer[] sprites;
	
    void Start ()
	{
        refreshChildren();

        alpha = alphaStart;
        _update();	
	}

    public void refreshChildren()
    {
        labels = gameObject.GetComponentsInChildren<TextMesh>();
        sprites = gameObject.GetComponentsInChildren<SpriteRenderer>();
        SlicedSpriteNG[] slicedsprites = gameObject.GetComponentsInChildren<SlicedSpriteNG>();
        slicedsprites.All( a =>
            {
                a.setUsedByAlphaFader();
                return true;
            });
    }
	
    void Update ()
	{
        _update();
	}

    public void setAlpha(float a)
    {
        alpha = a;
    }

    void _update()
    {
        labels.All(w =>
            {
                w.color = new Color(w.color.r, w.color.g, w.color.b, alpha);
                return true;
            });
        sprites.All(w =>
            {
                w.color = new Color(w.color.r, w.color.g, w.color.b, alpha);
                return true;
            });
    }
}

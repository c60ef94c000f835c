/*
 * When ApplyColor is set, in edit mode or at run time, the next Update clears it and gives each
 * sprite from spritesCollector the chosen color.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ColorEditColector : BaseObject
{
    public Color color;
    public bool ApplyColor;

    void Update()
    {
        if (ApplyColor == true)
        {
            ApplyColor = false;
            foreach (var sprite in spritesCollector.sprites)
            {
                sprite.color = color;
            }
        }
    }
}

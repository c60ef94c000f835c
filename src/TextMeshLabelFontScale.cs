using UnityEngine;

// attach this script to a Label
// that will overflow depending on its content
public class TextMeshLabelFontScale : MonoBehaviour
{
    public GameObject GoForFindBounds;
    TextMesh label;

    int defaultSize;
    private bool first;

    // Use this for initialization
    void Start()
    {
        label = gameObject.GetComponent<TextMesh>();
        defaultSize = label.fontSize;
    }

    /// <summary>
    /// Restores the starting size so the shrinking can begin again for new text.
    /// </summary>
    public void ScaleLabel()
    {
        label.fontSize = defaultSize;
    }
    // Update is called once per frame
    void Update()
    {
        // Skips the frame while the bounds object's max x is exactly 0.
        if (GoForFindBounds.renderer.bounds.max.x == 0)
            return;

        var sqrDistance = GoForFindBounds.renderer.bounds.SqrDistance(new Vector3(label.renderer.bounds.max.x, label.renderer.bounds.max.y, 0));
        // Shrinks by 2 points each frame until the label's top-right corner lies within
        // GoForFindBounds' bounds; there is no lower limit on the size.
        if (sqrDistance != 0)
        {
            label.fontSize -= 2;
        }
    }
}

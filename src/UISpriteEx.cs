using UnityEngine;

[AddComponentMenu("NGUI/UI/Sprite Ex"), ExecuteInEditMode]
public class UISpriteEx : UISprite
{
    public Mesh useMesh;

    /// <summary>
    /// With a mesh assigned, its vertices, UVs and colours replace the sprite's own quad geometry.
    /// Without one, the normal sprite fill is used.
    /// </summary>
    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        if (useMesh == null)
        {
            base.OnFill(verts, uvs, cols);
            return;
        }

        for (int i = 0; i < useMesh.vertexCount; ++i)
            verts.Add(useMesh.vertices[i]);
        for (int i = 0; i < useMesh.vertexCount; ++i)
            uvs.Add(useMesh.uv[i]);
        // Colours come from the mesh where it has them; any remaining vertices take the widget
        // colour, so the colour count matches the vertex count.
        Color[] meshColors = useMesh.colors;
        for (int i = 0; i < useMesh.vertexCount; ++i)
            cols.Add(i < meshColors.Length ? (Color32)meshColors[i] : (Color32)color);
    }
}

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
        // Colours are added only if the mesh has them, so the colour count can be lower than the
        // vertex count.
        for (int i = 0; i < useMesh.colors.Length; ++i)
            cols.Add(useMesh.colors[i]);
    }
}

// Stand-in for the TexturePacker atlas helper script: no atlas is read, so no meshes are made.
using UnityEngine;

public static class TexturePacker
{
    public static Mesh[] ProcessToMeshes(string text, Quaternion rotation, float scale)
    {
        return new Mesh[0];
    }
}

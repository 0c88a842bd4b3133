/*
 * Enables the global _NORMALMAP shader keyword on wake, and rebinds each shared material of a
 * GameObject to the shader found under its current name.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShaderManager : MonoBehaviour
{
    private void Awake()
    {
        Shader.EnableKeyword("_NORMALMAP");
    }

    public static void ReassignShaders(GameObject go)
    {
        List<Material> materials = go.GetAllSharedMaterials();

        foreach(Material mat in materials)
        {
            mat.shader =  Shader.Find(mat.shader.name);
        }
    }
}

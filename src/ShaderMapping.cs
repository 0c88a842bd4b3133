/*
 * Maps each ShaderType to a shader description object; the table is built once in the static
 * constructor and its objects are shared by every caller. UNKNOWN and STANDARD point to the same
 * StandardShader instance, which GetShaderData also returns, after logging an error, for any type
 * without a mapping.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ShaderMapping
{
    private static Dictionary<ShaderType,BaseUnityShader> _shaderMappings;

    static ShaderMapping()
    {
        _shaderMappings = new Dictionary<ShaderType, BaseUnityShader>();
        var standardShader = new StandardShader();
        _shaderMappings.Add(ShaderType.UNKNOWN, standardShader);
        _shaderMappings.Add(ShaderType.STANDARD,standardShader);
        _shaderMappings.Add(ShaderType.STANDARD_SPECULAR,new StandardSpecularShader());
        _shaderMappings.Add(ShaderType.TRANSPARENT_DIFFUSE,new TransparentDiffuseShader());
        _shaderMappings.Add(ShaderType.TRANSPARENT_BUMPED_DIFFUSE,new TransparentBumpedDiffuseShader());
        _shaderMappings.Add(ShaderType.UNLIT_TEXTURE,new UnlitTextureShader());
        _shaderMappings.Add(ShaderType.COLORED_SPECULAR_DECAL,new ColoredSpecularDecal());
    }

    public static BaseUnityShader GetShaderData(ShaderType shaderType)
    {
        // ContainsKey avoids the KeyNotFoundException the indexer would throw.
        if (!_shaderMappings.ContainsKey(shaderType))
        {
            Debug.LogError("No shader mapping for type " + shaderType);
            return _shaderMappings[ShaderType.UNKNOWN];
        }

        return _shaderMappings[shaderType];
    }
}

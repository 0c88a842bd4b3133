/*
 * Maps each ShaderPropertyType to the material property name used by Unity shaders, filled once by
 * the static constructor.
 */
using System.Collections.Generic;

public static class ShaderPropertyMapping
{
    private static Dictionary<ShaderPropertyType,string> _propertyMappings;

    static ShaderPropertyMapping()
    {
        _propertyMappings = new Dictionary<ShaderPropertyType, string>();
        AddPropertyMapping(ShaderPropertyType.COLOR, "_Color");
        AddPropertyMapping(ShaderPropertyType.MAIN_TEXTURE,    "_MainTex");
        AddPropertyMapping(ShaderPropertyType.SMOOTHNESS, "_Glossiness");
        AddPropertyMapping(ShaderPropertyType.HEIGHT_MAP,"_ParallaxMap");
        AddPropertyMapping(ShaderPropertyType.HEIGHT_MAP_SCALE, "_Parallax");
        AddPropertyMapping(ShaderPropertyType.NORMAL_MAP,"_BumpMap");
        AddPropertyMapping(ShaderPropertyType.NORMAL_MAP_SCALE,"_BumpScale");
        AddPropertyMapping(ShaderPropertyType.SPECULAR_TEXTURE,"_SpecGlossMap");
        AddPropertyMapping(ShaderPropertyType.SPECULAR_COLOR,"_SpecColor");
    }

    private static void AddPropertyMapping(ShaderPropertyType propertyType, string scriptName)
    {
        // Dictionary.Add throws on a repeated type, and an exception here fails the static
        // constructor, so every later use of the class would throw TypeInitializationException.
        _propertyMappings.Add(propertyType,scriptName);
    }

    public static string GetPropertyName(ShaderPropertyType shaderPropertyType)
    {
        // There is no fallback here, unlike ShaderMapping: an unmapped type throws
        // KeyNotFoundException.
        return _propertyMappings[shaderPropertyType];
    }
}

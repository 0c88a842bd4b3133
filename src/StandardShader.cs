/*
 * Binds Unity's built-in "Standard" shader and maps color, main texture, smoothness, height map
 * and its scale, and normal map and its scale. Each uses the default property name from
 * ShaderPropertyMapping.
 */
using JetBrains.Annotations;

[PublicAPI]
public class StandardShader : BaseUnityShader
{
    public StandardShader() :
        base("Standard")
    {
        AddPropertyMapping(ShaderPropertyType.COLOR);
        AddPropertyMapping(ShaderPropertyType.MAIN_TEXTURE);
        AddPropertyMapping(ShaderPropertyType.SMOOTHNESS);
        AddPropertyMapping(ShaderPropertyType.HEIGHT_MAP);
        AddPropertyMapping(ShaderPropertyType.HEIGHT_MAP_SCALE);
        AddPropertyMapping(ShaderPropertyType.NORMAL_MAP);
        AddPropertyMapping(ShaderPropertyType.NORMAL_MAP_SCALE);
    }
}

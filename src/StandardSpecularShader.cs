/*
 * Binds Unity's "Standard (Specular setup)" shader with the same mappings as the Standard shader
 * plus specular texture and specular color. Each uses the default property name from
 * ShaderPropertyMapping.
 */
using JetBrains.Annotations;

[PublicAPI]
public class StandardSpecularShader : BaseUnityShader
{
    public StandardSpecularShader() :
        base("Standard (Specular setup)")
    {
        AddPropertyMapping(ShaderPropertyType.COLOR);
        AddPropertyMapping(ShaderPropertyType.MAIN_TEXTURE);
        AddPropertyMapping(ShaderPropertyType.SMOOTHNESS);
        AddPropertyMapping(ShaderPropertyType.HEIGHT_MAP);
        AddPropertyMapping(ShaderPropertyType.HEIGHT_MAP_SCALE);
        AddPropertyMapping(ShaderPropertyType.NORMAL_MAP);
        AddPropertyMapping(ShaderPropertyType.NORMAL_MAP_SCALE);
        AddPropertyMapping(ShaderPropertyType.SPECULAR_TEXTURE);
        AddPropertyMapping(ShaderPropertyType.SPECULAR_COLOR);
    }
}

/// <summary>
/// Shader property a MaterialData field is written to; ShaderPropertyMapping gives each its default
/// property name, and a shader may register another name.
/// </summary>
public enum ShaderPropertyType
{
    COLOR,
    MAIN_TEXTURE,
    SMOOTHNESS,
    SPECULAR_TEXTURE,
    SPECULAR_COLOR,
    HEIGHT_MAP,
    HEIGHT_MAP_SCALE,
    DECAL_MAP,
    NORMAL_MAP,
    NORMAL_MAP_SCALE
}

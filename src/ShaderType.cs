/// <summary>
/// Shader a MaterialData asks for; catalog JSON names it by these names (any case), and an unknown
/// name reads as UNKNOWN, which ShaderMapping maps to the standard shader.
/// </summary>
public enum ShaderType
{
    UNKNOWN,
    STANDARD,
    STANDARD_SPECULAR,
    TRANSPARENT_DIFFUSE,
    TRANSPARENT_BUMPED_DIFFUSE,
    UNLIT_TEXTURE,
    COLORED_SPECULAR_DECAL
}

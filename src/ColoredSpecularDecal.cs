/// <summary>
/// Binds the "Colored Specular Decal" shader, mapping the main and specular textures by their
/// default names and the decal map to "_Decal".
/// </summary>
public class ColoredSpecularDecal : BaseUnityShader
{
    public ColoredSpecularDecal() :
        base("Colored Specular Decal")
    {
        AddPropertyMapping(ShaderPropertyType.MAIN_TEXTURE);
        AddPropertyMapping(ShaderPropertyType.SPECULAR_TEXTURE);
        AddPropertyMapping(ShaderPropertyType.DECAL_MAP, "_Decal");
    }
}

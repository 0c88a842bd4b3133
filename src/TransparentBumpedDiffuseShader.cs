/// <summary>
/// Binds the legacy transparent bumped diffuse shader, mapping color, main texture and normal map
/// under their default property names.
/// </summary>
public class TransparentBumpedDiffuseShader : BaseUnityShader
{
    public TransparentBumpedDiffuseShader() :
        base("Legacy Shaders/Transparent/Bumped Diffuse")
    {
        AddPropertyMapping(ShaderPropertyType.COLOR);
        AddPropertyMapping(ShaderPropertyType.MAIN_TEXTURE);
        AddPropertyMapping(ShaderPropertyType.NORMAL_MAP);
    }
}

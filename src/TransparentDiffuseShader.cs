/// <summary>
/// Binds the legacy transparent diffuse shader, mapping only color and main texture.
/// </summary>
public class TransparentDiffuseShader : BaseUnityShader
{
    public TransparentDiffuseShader() :
        base("Legacy Shaders/Transparent/Diffuse")
    {
        AddPropertyMapping(ShaderPropertyType.COLOR);
        AddPropertyMapping(ShaderPropertyType.MAIN_TEXTURE);
    }
}

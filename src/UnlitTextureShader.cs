/// <summary>
/// Binds the "Unlit/Texture" shader, which has only a main texture mapping.
/// </summary>
public class UnlitTextureShader : BaseUnityShader
{
    public UnlitTextureShader() :
        base("Unlit/Texture")
    {
        AddPropertyMapping(ShaderPropertyType.MAIN_TEXTURE);
    }
}

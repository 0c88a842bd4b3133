/// <summary>
/// Declares no members of its own, so all its behaviour comes from MonoBase.
/// </summary>
public class BrandingManager : MonoBase
{
}

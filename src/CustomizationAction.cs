/*
 * Data for one customization step: its action type plus mesh, material and option fields.
 * ExcludedMenuOptionId defaults to 0.
 */
using JetBrains.Annotations;

public class CustomizationAction  
{
  public enum eType
  {
    UNKNOWN,
    SWAP_MESH,
    CHANGE_MATERIAL_PROPERTIES,
    EXCLUDE_OPTIONS,
    TOGGLE_MESH
  }

  [UsedImplicitly] public eType Type;
  [UsedImplicitly] public string MeshName;
  [UsedImplicitly] public string MaterialName;
  [UsedImplicitly] public MaterialData MaterialData;
  [UsedImplicitly] public long ExcludedMenuOptionId = 0;
}

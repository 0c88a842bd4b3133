/*
 * Describes material settings, with nullable fields left null when unset. It applies them through
 * the shader data that ShaderMapping returns for ShaderType. The target material is found by Name
 * on a GameObject once and then reused.
 */
using UnityEngine;
using JetBrains.Annotations;
using UnityEngine.Serialization;

public class MaterialData {

  [UsedImplicitly] public string Name;
  [UsedImplicitly] public Color? Color = null;
  [UsedImplicitly] public ImageMedia Texture = null;
  [UsedImplicitly] public ShaderType ShaderType = ShaderType.STANDARD;
  [UsedImplicitly] public float? Smoothness = null;
  [UsedImplicitly] public ImageMedia SpecularTexture = null;
  [UsedImplicitly] public Color? SpecularColor = null;
  [UsedImplicitly] public ImageMedia HeightMap = null;
  [UsedImplicitly] public ImageMedia DecalMap = null;
  [UsedImplicitly] public ImageMedia NormalMap = null;
  [UsedImplicitly] public float? NormalMapScale = null;
  [UsedImplicitly] public Vector2? TilingPoint = null;

  private Material _material;

  public void SetupMaterial(GameObject parent)
  {
    // Logs an error and leaves _material null when no material matches.
    _material = Helper.GetMaterialWithName(parent, Name);
    if (_material == null)
    {
      Debug.LogError("Could not find material with name '" + this.Name + "' to be used with a MaterialData");
    }
  }

  public void Apply()
  {
    if (_material == null)
    {
      // The lookup happens on the first call, using the entity that FormViewer3D currently shows.
      SetupMaterial(FormViewer3D.Instance.ShownEntity.GameObject);
    }

    Apply(_material);
  }

  public void Apply(Material material)
  {
    if (_material == null)
    {
      // Returns without changes while no material has been found by name.
      return;
    }

    BaseUnityShader shaderData = ShaderMapping.GetShaderData(ShaderType);
    shaderData.Apply(material, this);
  }
}

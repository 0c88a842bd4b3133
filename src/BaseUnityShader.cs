/*
 * Describes one Unity shader, by name, together with the material properties it exposes, and
 * copies values from a MaterialData onto a Material. Subclasses call the named constructor, which
 * looks the shader up with Shader.Find and logs an error when it is not found. They then register
 * each ShaderPropertyType with AddPropertyMapping. Apply assigns the shader, walks the mappings
 * setting each value that is present under its mapped property name, and then applies tiling.
 */
using JetBrains.Annotations;
using UnityEngine;
using System.Collections.Generic;

[PublicAPI]
public abstract class BaseUnityShader
{
    /// <summary>
    /// Holds one property name per type; Dictionary.Add throws ArgumentException if a type is
    /// registered twice.
    /// </summary>
    private Dictionary<ShaderPropertyType, string> _propertyMappings = new Dictionary<ShaderPropertyType, string>();
    public string Name;
    public Shader Shader;

    /// <summary>
    /// Leaves Name and Shader unset.
    /// </summary>
    protected BaseUnityShader()
    {

    }

    protected BaseUnityShader(string name)
    {
        Name = name;
        Shader = Shader.Find(name);
        if (Shader == null)
        {
            Debug.LogError("Could not find shader with name '" + name + "'");
        }
    }

    public void Apply(Material material, MaterialData data)
    {
        material.shader = Shader;
        // Each mapping is set independently, so the dictionary's enumeration order does not affect
        // the result.
        foreach (KeyValuePair<ShaderPropertyType, string> keyValuePair in _propertyMappings)
        {
            switch (keyValuePair.Key)
            {
                case ShaderPropertyType.COLOR:
                    SetColorProperty(material, keyValuePair.Value, data.Color);
                    break;
                case ShaderPropertyType.MAIN_TEXTURE:
                    SetTextureProperty(material, keyValuePair.Value, data.Texture);
                    break;
                case ShaderPropertyType.SMOOTHNESS:
                    SetFloatProperty(material, keyValuePair.Value, data.Smoothness);
                    break;
                case ShaderPropertyType.SPECULAR_TEXTURE:
                    SetTextureProperty(material, keyValuePair.Value, data.SpecularTexture);
                    break;
                case ShaderPropertyType.SPECULAR_COLOR:
                    SetColorProperty(material, keyValuePair.Value, data.SpecularColor);
                    break;
                case ShaderPropertyType.HEIGHT_MAP:
                    SetTextureProperty(material, keyValuePair.Value, data.HeightMap);
                    break;
                case ShaderPropertyType.DECAL_MAP:
                    SetTextureProperty(material, keyValuePair.Value, data.DecalMap);
                    break;
                case ShaderPropertyType.NORMAL_MAP:
                    SetTextureProperty(material, keyValuePair.Value, data.NormalMap);
                    break;
                case ShaderPropertyType.NORMAL_MAP_SCALE:
                    SetFloatProperty(material, keyValuePair.Value, data.NormalMapScale);
                    break;
            }
        }
        // Tiling goes to mainTextureScale whatever the mappings are, and is skipped only when
        // TilingPoint is null.
        SetTiling(material, data.TilingPoint);
    }

    protected void SetTextureProperty(Material material, string propertyName, ImageMedia imageMedia)
    {
        if (imageMedia == null)
        {
            // A null ImageMedia leaves the material's current texture in place.
            return;
        }
        SetTextureProperty(material, propertyName, imageMedia.Texture);
    }

    protected void SetTextureProperty(Material material, string propertyName, Texture texture)
    {
        // A missing property only logs a warning, and the value is still set.
        CheckMaterialForProperty(material, propertyName);
        material.SetTexture(propertyName, texture);
    }

    protected void SetFloatProperty(Material material, string propertyName, float? floatValue)
    {
        if (!floatValue.HasValue)
        {
            // A null value leaves the material's current value unchanged; the same holds for
            // colors.
            return;
        }
        CheckMaterialForProperty(material, propertyName);
        material.SetFloat(propertyName, floatValue.Value);
    }

    protected void SetColorProperty(Material material, string propertyName, Color? color)
    {
        if (!color.HasValue)
        {
            return;
        }
        CheckMaterialForProperty(material, propertyName);
        material.SetColor(propertyName, color.Value);
    }

    protected void SetTiling(Material material, Vector2? tiling)
    {
        if (tiling == null)
        {
            return;
        }
        material.mainTextureScale = tiling.Value;
    }

    protected void AddPropertyMapping(ShaderPropertyType propertyType)
    {
        // The property name is the default that ShaderPropertyMapping.GetPropertyName returns for
        // the type.
        AddPropertyMapping(propertyType, ShaderPropertyMapping.GetPropertyName(propertyType));
    }

    protected void AddPropertyMapping(ShaderPropertyType propertyType, string scriptName)
    {
        _propertyMappings.Add(propertyType, scriptName);
    }

    private static void CheckMaterialForProperty(Material material, string propertyName)
    {
        if (!material.HasProperty(propertyName))
        {
            Debug.LogWarning("Material '" + material.name + "' does not have property '" + propertyName + "'", material);
        }
    }
}

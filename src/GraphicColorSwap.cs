/*
 * Changes and restores the color of a UI Graphic. If the graphic has a custom material when this
 * is constructed, colors go into a copy of that material that is swapped in, so the original
 * material is left as it was. Otherwise Graphic.color is set directly. Reset puts back the
 * original material or color.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GraphicColorSwap
{
    public Graphic Graphic;

    private Material _defaultMaterial;
    private Material _swapMaterial;
    private Color _defaultColor;
    private Boolean _isSwapMaterialToChangeColor;

    public GraphicColorSwap(Graphic graphic)
    {
        Graphic = graphic;
        if (Graphic.material != Graphic.defaultMaterial)
        {
            _isSwapMaterialToChangeColor = true;
            _defaultMaterial = Graphic.material;
            _defaultColor = _defaultMaterial.color;
            // The copy is made once, and every SetColor call reuses it.
            _swapMaterial = new Material(_defaultMaterial);
        }
        else
        {
            _defaultColor = Graphic.color;
        }
    }

    public void Reset()
    {
        if (_isSwapMaterialToChangeColor)
        {
            UseDefaultMaterial();
        }
        else
        {
            Graphic.color = _defaultColor;
        }
    }

    public void SetColor(Color color)
    {
        if (_isSwapMaterialToChangeColor)
        {
            UseSwapMaterial();
            _swapMaterial.color = color;
        }
        else
        {
            Graphic.color = color;
        }
    }

    public void UseSwapMaterial()
    {
        Graphic.material = _swapMaterial;
    }

    public void UseDefaultMaterial()
    {
        Graphic.material = _defaultMaterial;
    }
}

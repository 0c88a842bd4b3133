/*
 * Labeled input field wrapper that exposes focus, text get and set, and visibility. It can tint
 * the stroke, label and input text together for validation feedback. Each element gets a
 * GraphicColorSwap in Awake, so highlight calls must come after Awake. ResetHighlight restores the
 * colors through the same swaps.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserInputView : BaseView
{
    public Text Label;
    public InputField InputField;
    public Image Stroke;
    public Text InputFieldText;
    public Material ErrorMaterial; 

    private GraphicColorSwap _strokeColorSwap;
    private GraphicColorSwap _labelColorSwap;
    private GraphicColorSwap _inputFieldTextSwap;

    protected override void Awake()
    {
        base.Awake();
        _strokeColorSwap = new GraphicColorSwap(Stroke);
        _labelColorSwap = new GraphicColorSwap(Label);
        _inputFieldTextSwap = new GraphicColorSwap(InputFieldText);
    }

    public void UnFocus()
    {
        InputField.DeactivateInputField();
    }

    public void Focus()
    {
        // Activation is skipped when the field already has focus.
        if(!InputField.isFocused)
            InputField.ActivateInputField();
    }

    public void SetIsActive(bool isActive)
    {
        gameObject.SetActive(isActive);
    }

    public void SetLabelText(string text)
    {
        Label.text = text;
    }

    public void ClearUserInput()
    {
        InputField.text = string.Empty;
    }

    public void SetUserInput(string text)
    {
        InputField.text = text;
    }

    public string GetUserInput()
    {
        return InputField.text;
    }

    public void ResetHighlight()
    {
        _strokeColorSwap.Reset();
        _labelColorSwap.Reset();
        _inputFieldTextSwap.Reset();
    }

    public void HighlightFieldInvalid()
    {
        // Only the error material's color is used, not the material itself.
        HighlightField(ErrorMaterial.color);
    }

    public void HighlightField(Color color)
    {
        _strokeColorSwap.SetColor(color);
        _labelColorSwap.SetColor(color);
        _inputFieldTextSwap.SetColor(color);
    }
}

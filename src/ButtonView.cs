/*
 * A clickable button or tile that shows an optional thumbnail and label and runs a stored action
 * when clicked. Initialize stores the callback and sets the sprite and text. The four-argument
 * form also switches between the thumbnail image and a default icon, depending on whether a
 * thumbnail exists. Sprites that arrive later go through OnSpriteUpdated, which changes only the
 * image and not that switch.
 */
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;

public class ButtonView : BaseView
{
    public Image Image;
    public Text TextLabel;
    public GameObject DefaultIcon;
    public Image DefaultIconImage;

    protected ActionRequestBase _onClickedCallback;

    protected virtual void OnDestroy()
    {
    }

    public void Initialize(Sprite sprite, string label, ActionRequestBase callback)
    {
        _onClickedCallback = callback;

        SetThumbnail(sprite);

        if (TextLabel != null)
        {
            // A null or empty label becomes an empty string, so any old text is cleared.
            TextLabel.text = !string.IsNullOrEmpty(label) ? label : string.Empty;
        }
    }

    public void OnSpriteUpdated(Sprite sprite)
    {
        SetThumbnail(sprite);
    }

    protected void SetThumbnail(Sprite sprite)
    {
        if (Image != null)
        {
            SetImageSprite(sprite);
        }
    }

    public void Initialize(Sprite thumbnail, Sprite defaultIcon, string label, ActionRequestBase callback)
    {
        Initialize(thumbnail, label, callback);
        HandleDefaultThumbnail(thumbnail, defaultIcon);
    }

    protected void SetThumbnail(Sprite thumbnail, Sprite defaultIcon)
    {
        SetThumbnail(thumbnail);
        HandleDefaultThumbnail(thumbnail, defaultIcon);
    }

    /// <summary>
    /// Needs Image, DefaultIcon and DefaultIconImage to be assigned, unlike SetThumbnail, which
    /// tolerates a missing Image. A null thumbnail hides the image and shows the fallback icon with
    /// the given sprite.
    /// </summary>
    private void HandleDefaultThumbnail(Sprite thumbnail, Sprite defaultIcon)
    {
        if (thumbnail == null)
        {
            Image.gameObject.SetActive(false);
            DefaultIcon.SetActive(true);
            DefaultIconImage.sprite = defaultIcon;
        }
        else
        {
            Image.gameObject.SetActive(true);
            DefaultIcon.SetActive(false);
        }
    }

    public bool IsActive()
    {
        return GameObject.activeSelf;
    }

    public void SetImageColor(Color color)
    {
        if (Image != null)
        {
            Image.color = color;
        }
    }

    /// <summary>
    /// Virtual so subclasses can change how the sprite is applied. SetThumbnail calls it only after
    /// checking that Image is not null.
    /// </summary>
    protected virtual void SetImageSprite(Sprite sprite)
    {
        Image.sprite = sprite;
    }

    [UsedImplicitly]
    public virtual void GuiOnClicked()
    {
        if (_onClickedCallback != null)
        {
            _onClickedCallback.RunAction();
        }
    }
}

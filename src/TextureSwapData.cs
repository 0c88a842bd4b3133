/*
 * Serializable record of a sprite with its position and size. The constructor leaves Id at 0 until
 * it is assigned, and the protected _id field is not one Unity serializes, unlike the public
 * fields.
 */
using JetBrains.Annotations;
using UnityEngine;

[System.Serializable]
public class TextureSwapData
{
    [UsedImplicitly]
    public Sprite Sprite;
    [UsedImplicitly]
    public Vector3 Position;
    [UsedImplicitly]
    public float Width;
    [UsedImplicitly]
    public float Height;

    protected int _id;

    public TextureSwapData(Sprite sprite, Vector3 position, float width, float height)
    {
        Sprite = sprite;
        Position = position;
        Width = width;
        Height = height;
    }

    public int Id { get { return _id; } set { _id = value; } }
}

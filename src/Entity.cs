using UnityEngine;

/// <summary>
/// Scene object with its GameObject and Transform cached in Awake, so subclasses and callers reach
/// them without a lookup.
/// </summary>
public class Entity : MonoBase
{
    protected GameObject _gameObject;
    protected Transform _transform;

    public GameObject GameObject { get { return _gameObject; } }
    public Transform Transform { get { return _transform; } }

    protected virtual void Awake()
    {
        _gameObject = gameObject;
        _transform = transform;
    }

    public virtual void Show()
    {
        _gameObject.SetActive(true);
    }
}

/*
 * A base view component that stores its own GameObject and RectTransform in Awake. It shows or
 * hides itself by switching that GameObject's active state. Subclasses override the virtual hooks.
 */
using JetBrains.Annotations;
using UnityEngine;

public class BaseView : MonoBase {

    public GameObject GameObject { get; private set; }

    public RectTransform RectTransform { get; private set; }

    protected virtual void Awake() {
        GameObject = gameObject;
        // RectTransform is null when the object has no RectTransform. Show and Hide use the
        // GameObject stored here, so they need Awake to have run first.
        RectTransform = GetComponent<RectTransform>();
    }

    [UsedImplicitly]
    public virtual void OnChildSetActive(bool isOn) { }

    public virtual void ForceUpdate() {}

    public void SetIsShown(bool isShown) {
        if (isShown) {
            Show();
        } else {
            Hide();
        }
    }

    public virtual void Show() {
        GameObject.SetActive(true);
    }

    public virtual void Hide() {
        GameObject.SetActive(false);
    }
}

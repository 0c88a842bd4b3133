/*
 * Pairs a prefab with an action. Subclasses override InitObject to adjust each spawned instance.
 */
using UnityEngine;
using UnityEngine.Events;

public class UIMenuItem {
    public GameObject prefab;
    public UnityAction action;

    public UIMenuItem(GameObject go, UnityAction action) {
        prefab = go;
        this.action = action;
    }

    public virtual void InitObject(GameObject spawnedObj) { }
}

using UnityEngine;
using System.Collections.Generic;

public class SetRenderQueue : MonoBase {

    public int RenderQueue = 3000;
    public bool ApplyToChildren = true;

    // Use this for initialization
    void Awake () {
        ApplyRenderQueue();
    }
    void ApplyRenderQueue()
    {
        List<Renderer> mats;
        if (ApplyToChildren) {
            // Inactive children are included.
            mats = new List<Renderer>(GetComponentsInChildren<Renderer>(true));
        } else {
           mats = new List<Renderer>{ GetComponent<Renderer>() };
        }
        foreach (Renderer mat in mats) {
            // Reading material gives each renderer its own material copy, so shared materials keep
            // their queue.
            mat.material.renderQueue = RenderQueue;
        }
    }
	
}

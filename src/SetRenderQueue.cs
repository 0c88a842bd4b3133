/*
 * On Awake, sets the render queue on the materials of this object's renderer, or of every renderer
 * beneath it including inactive ones.
 */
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
        List<Renderer> renderers;
        if (ApplyToChildren) {
            renderers = new List<Renderer>(GetComponentsInChildren<Renderer>(true));
        } else {
           renderers = new List<Renderer>{ GetComponent<Renderer>() };
        }
        foreach (Renderer renderer in renderers) {
            // Reading renderer.material gives each renderer its own material instance, so shared
            // materials elsewhere keep their queue.
            renderer.material.renderQueue = RenderQueue;
        }
    }
	
}

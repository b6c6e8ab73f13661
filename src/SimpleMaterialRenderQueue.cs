/*
 * Sets the render queue of the material of every active Renderer on this object and its children
 * to renderQueue, once at Awake and again whenever the public value differs from the one last
 * applied.
 */
using UnityEngine;

public class SimpleMaterialRenderQueue : MonoBehaviour {
    int renderQueueBefore = 0;
    public int renderQueue = 2999;

    void Awake()
    {
        UpdateRenderQueue();
    }


    void Update() {
        if (renderQueueBefore != renderQueue)
        {
            UpdateRenderQueue();
        }
    }

    void UpdateRenderQueue()
    {
        renderQueueBefore = renderQueue;
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; i++) {
            if (renderers[i].material != null)
            {

                renderers[i].material.renderQueue = renderQueue;


            }
        }
    }
}

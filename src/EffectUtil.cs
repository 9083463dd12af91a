using UnityEngine;

public static class EffectUtil
{
    /// <summary>
    /// Puts the object and everything under it on the render layer.
    /// </summary>
    public static void setRenderLayerWtihChildren(GameObject obj, int layer)
    {
        obj.layer = layer;
        foreach (Transform child in obj.transform)
        {
            setRenderLayerWtihChildren(child.gameObject, layer);
        }
    }
}

using UnityEngine;

public static class ChildMaterialModifier
{
    /// <summary>
    /// Colours every Renderer at and under t, inactive ones included.
    /// </summary>
    public static void ChangeChildMaterialColour(Transform t, Color c)
    {
        foreach (Renderer r in t.GetComponentsInChildren<Renderer>(true))
        {
            r.material.color = c;
        }
    }
}

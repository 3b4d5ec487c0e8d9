/*
 * Puts EveryPlayHandler.screenshot into this object's RawImage on each enable and marks it dirty
 * so the new texture is redrawn.
 */
using UnityEngine;
using UnityEngine.UI;

public class EveryplayStaticThumb : MonoBehaviour
{
    void OnEnable()
    {
        this.GetComponent<RawImage>().texture = EveryPlayHandler.screenshot;
        this.GetComponent<RawImage>().SetAllDirty();
    }
}

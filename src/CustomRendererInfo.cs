/*
 * Plain data holder pairing a child name with a material and a flag for ignoring overlays.
 */
using UnityEngine;

internal class CustomRendererInfo
{
    internal string childName;
    internal Material material;
    internal bool ignoreOverlays;
}

/*
 * Tracks one local charge effect: instantiateVFX spawns a copy of Assets.defiantDanceVFX, moveVFX
 * moves it without applying the rotation, and endVFX destroys it. Only the latest copy is kept.
 */
using UnityEngine;

namespace IreliaMod.Modules
{
    // The charging effect of Defiant Dance on this client.
    internal static class DefiantDanceVFX
    {
        private static GameObject vfx;

        internal static void instantiateVFX(Vector3 position, Quaternion rotation)
        {
            vfx = Object.Instantiate(Assets.defiantDanceVFX, position, rotation);
        }

        internal static void moveVFX(Vector3 position, Quaternion rotation)
        {
            vfx.transform.position = position;
        }

        internal static void endVFX()
        {
            Object.Destroy(vfx);
        }
    }
}

using R2API;
using RoR2;
using UnityEngine;

namespace IreliaMod.Modules
{
    // The asset bundle and sound bank are not in the repository: the effects are blank placeholders.
    internal static class Assets
    {
        internal static GameObject ionianWhirlVFX;
        internal static GameObject defiantDanceVFX;

        internal static void Initialize()
        {
            ionianWhirlVFX = PrefabAPI.InstantiateClone(new GameObject(), "IonianWhirlVFX", false);
            ionianWhirlVFX.AddComponent<ParticleSystem>();
            defiantDanceVFX = PrefabAPI.InstantiateClone(new GameObject(), "DefiantDanceVFX", false);
            ContentPacks.contentPack.effectDefs.Add(new EffectDef(ionianWhirlVFX));
        }
    }
}

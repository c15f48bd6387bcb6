/*
 * Creates the three buffs that the skills and network messages share, and adds each one to the
 * content pack. The fields stay null until RegisterBuffs runs.
 */
using RoR2;
using UnityEngine;

namespace IreliaMod.Modules
{
    internal static class Buffs
    {
        // Each fervor stack's duration from its last refresh.
        internal const float ionianFervorDuration = 6f;

        internal static BuffDef armorBuff;
        internal static BuffDef ionianFervor;
        internal static BuffDef mark;

        internal static void RegisterBuffs()
        {
            armorBuff = AddBuff("IreliaArmorBuff");
            ionianFervor = AddBuff("IreliaIonianFervor");
            // Fervor is marked stackable so that ClearTimedBuffsStructIonianFervor can re-add
            // several stacks.
            ionianFervor.canStack = true;
            mark = AddBuff("IreliaMark");
            mark.isDebuff = true;
        }

        private static BuffDef AddBuff(string name)
        {
            BuffDef buffDef = ScriptableObject.CreateInstance<BuffDef>();
            buffDef.name = name;
            ContentPacks.contentPack.buffDefs.Add(buffDef);
            return buffDef;
        }
    }
}

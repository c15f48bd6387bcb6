/*
 * Adds the three skill state types to the shared content pack's list of entity states.
 */
using IreliaMod.SkillStates;

namespace IreliaMod.Modules
{
    internal static class States
    {
        internal static void RegisterStates()
        {
            ContentPacks.contentPack.entityStateTypes.AddRange(new[] { typeof(IonianWhirl), typeof(DefiantDance), typeof(BladeSurge) });
        }
    }
}

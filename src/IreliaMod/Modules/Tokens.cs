/*
 * Registers the English text for each token key built from prefix; the body, the SurvivorDef and
 * the SkillDefs carry these keys. Skill descriptions read their numbers from fresh state
 * instances, so changing a state's fields changes its text. AddTokens has to run before these
 * strings are looked up.
 */
using IreliaMod.SkillStates;
using R2API;

namespace IreliaMod.Modules
{
    internal static class Tokens
    {
        internal const string prefix = IreliaPlugin.developerPrefix + "_IRELIA_BODY_";

        internal static void AddTokens()
        {
            IonianWhirl whirl = new IonianWhirl();
            DefiantDance dance = new DefiantDance();

            LanguageAPI.Add(prefix + "NAME", "Irelia");
            LanguageAPI.Add(prefix + "DESCRIPTION", "A blade dancer.");
            LanguageAPI.Add(prefix + "PASSIVE_NAME", "Ionian Fervor");
            LanguageAPI.Add(prefix + "PASSIVE_DESCRIPTION", "Attack speed for each stack.");
            LanguageAPI.Add(prefix + "PRIMARY_NAME", "Ionian Whirl");
            // The coefficient is a fraction shown as a percentage, so 0.5 reads as 50% damage.
            LanguageAPI.Add(prefix + "PRIMARY_DESCRIPTION", $"Spin {whirl.baseDuration} s, hitting for {whirl.damagePerAttack * 100}% damage.");
            LanguageAPI.Add(prefix + "SECONDARY_NAME", "Defiant Dance");
            LanguageAPI.Add(prefix + "SECONDARY_DESCRIPTION", $"Charge {dance.baseDuration} s, then strike for up to {dance.maxDamageCoefficient * 100}% damage.");
            LanguageAPI.Add(prefix + "UTILITY_NAME", "Bladesurge");
            LanguageAPI.Add(prefix + "UTILITY_DESCRIPTION", $"Dash for {new BladeSurge().damageCoefficient * 100}% damage; a kill resets it.");
        }
    }
}

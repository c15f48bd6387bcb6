/*
 * Fervor stack entry points used by the skill states: adding and refreshing both call clearStacks,
 * which only forwards to PingAttempt.getBuffCount with true when adding and false when refreshing.
 */
using EntityStates;
using IreliaMod;
using IreliaMod.Modules;
using R2API.Networking;
using R2API.Utils;
using RoR2;
using UnityEngine;

namespace IreliaMod.SkillStates.Irelia
{
    [R2APISubmoduleDependency(nameof(NetworkingAPI))]
    public static class IonianFervor
    {
        public static void addStack(CharacterBody body)
        {
            IonianFervor.clearStacks(body, true);
        }
        public static void refreshStacks(CharacterBody body)
        {
            IonianFervor.clearStacks(body, false);
        }
        public static void clearStacks(CharacterBody body, bool isAddingStack)
        {
            Modules.PingAttempt.getBuffCount(body, isAddingStack);

        }
        
    }
}

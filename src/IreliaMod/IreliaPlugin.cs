/*
 * Boots the mod on load. Awake registers assets first, then reads config and registers entity
 * states, buffs, projectiles, tokens and item display prefabs. It then builds the survivor and
 * content pack, registers the networked message and request types, and hooks stat recalculation.
 * Item display rules are applied later, once content packs are assigned. The hook adds buff-driven
 * bonuses on top of the game's stats: flat armor, and attack speed scaled by fervor stacks.
 */
using BepInEx;
using R2API;
using R2API.Networking;

using R2API.Utils;
using RoR2;
using RoR2.ContentManagement;
using System.Collections.Generic;
using System.Security;
using System.Security.Permissions;
using IreliaMod.Modules;
using IreliaMod.Modules.Survivors;
using IreliaMod.SkillStates;
using UnityEngine.Networking;

[module: UnverifiableCode]
#pragma warning disable CS0618 
[assembly: SecurityPermission(SecurityAction.RequestMinimum, SkipVerification = true)]
#pragma warning restore CS0618 


namespace IreliaMod
{
    /// <summary>
    /// Requires every player in a session to run this mod at the same version.
    /// </summary>
    [BepInDependency("com.bepis.r2api")]
    [NetworkCompatibility(CompatibilityLevel.EveryoneMustHaveMod, VersionStrictness.EveryoneNeedSameModVersion)]
    [BepInPlugin(MODUID, MODNAME, MODVERSION)]
    [R2APISubmoduleDependency(new string[]
    {
        "PrefabAPI",
        "LanguageAPI",
        "SoundAPI"
    })]

    public class IreliaPlugin : BaseUnityPlugin
    {
        public const string MODUID = "com.PrideTix.Irelia";
        public const string MODNAME = "Irelia";
        public const string MODVERSION = "1.0.0";

        // a prefix for name tokens to prevent conflicts- please capitalize all name tokens for convention
        public const string developerPrefix = "HAT";

        // Static handle to the loaded plugin, assigned at the start of Awake.
        public static IreliaPlugin instance;

        internal List<SurvivorBase> Survivors = new List<SurvivorBase>();

        private void Awake()
        {

            instance = this;

            Assets.Initialize(); // first

            Modules.Config.ReadConfig();

            States.RegisterStates(); // register states for networking
            Buffs.RegisterBuffs(); // add and register custom buffs/debuffs
            Projectiles.RegisterProjectiles(); // add and register custom projectiles
            Tokens.AddTokens(); // register name tokens
            ItemDisplays.PopulateDisplays(); // collect item display prefabs for use in our display rules

            // survivor initialization
            new MyCharacter().Initialize();

            // now make a content pack and add it
            new ContentPacks().Initialize();

            ContentManager.onContentPacksAssigned += LateSetup;

            // Each struct the skill code sends through NetworkingAPI is registered here at load
            // time; the request pairs below tie a request type to the reply type it expects.
            NetworkingAPI.RegisterMessageType<ResetSkillStruct>();
            NetworkingAPI.RegisterMessageType<ClearTimedBuffsStructIonianFervor>();
            NetworkingAPI.RegisterMessageType<ClearTimedBuffsStructMark>();
            NetworkingAPI.RegisterMessageType<SendBladesStruct>();
            NetworkingAPI.RegisterMessageType<TakeDamageStruct>();
            NetworkingAPI.RegisterRequestTypes<
            GetBuffCount, GetBuffCountReply>();

            NetworkingAPI.RegisterRequestTypes<
            CheckResetStruct, CheckResetStructReply>();


            Hook();

        }

        private void LateSetup(HG.ReadOnlyArray<ReadOnlyContentPack> obj)
        {
            // Uses the static SurvivorBase.instance, which must already be assigned when content
            // packs are assigned.
            SurvivorBase.instance.SetItemDisplays();
        }

        private void Hook()
        {
            On.RoR2.CharacterBody.RecalculateStats += CharacterBody_RecalculateStats;
        }

        private void CharacterBody_RecalculateStats(On.RoR2.CharacterBody.orig_RecalculateStats orig, CharacterBody self)
        {
            // The original runs first so the bonuses below add onto freshly computed stats instead
            // of being overwritten by them.
            orig(self);
            if (self)
            {
                if (self.HasBuff(Buffs.armorBuff))
                {
                    // Flat +50 armor while the armor buff is active, such as the one DefiantDance
                    // applies during its charge.
                    self.armor += 50.0f;
                }
            }
            if (self)
            {
                if (self.HasBuff(Buffs.ionianFervor))
                {
                    // At 5 or more stacks the bonus is 0.25 plus up to 0.25 more by missing
                    // health: at half health 0.25 + 0.25 × (1 − 0.5) = 0.375, at full health just
                    // 0.25.
                    if (self.GetBuffCount(Buffs.ionianFervor) >= 5)
                    {
                        self.attackSpeed += (0.25f + 0.25f * (1 - self.healthComponent.health / self.healthComponent.fullHealth));
                    }
                    else
                    {

                        // Below 5 stacks each stack gives 0.05, so 3 stacks add 0.15 and 4 stacks
                        // add 0.20.
                        self.attackSpeed += 0.05f * self.GetBuffCount(Buffs.ionianFervor);
                    }
                }

            }

        }



    }
    



}

/*
 * Base class for survivors built in code. Initialize records the instance, adds it to the
 * plug-in's survivor list, has the subclass build the body prefab, and then adds that prefab and a
 * SurvivorDef pointing to it to the content pack. The display name reuses the body's name token,
 * so CreateBodyPrefab must set baseNameToken. SetItemDisplays reads bodyPrefab's model, so it has
 * to come after Initialize.
 */
using RoR2;
using UnityEngine;

namespace IreliaMod.Modules.Survivors
{
    internal abstract class SurvivorBase
    {
        internal static SurvivorBase instance;
        internal GameObject bodyPrefab;

        protected abstract GameObject CreateBodyPrefab();

        internal void Initialize()
        {
            instance = this;
            IreliaPlugin.instance.Survivors.Add(this);
            bodyPrefab = CreateBodyPrefab();

            SurvivorDef survivorDef = ScriptableObject.CreateInstance<SurvivorDef>();
            survivorDef.bodyPrefab = bodyPrefab;
            survivorDef.displayNameToken = bodyPrefab.GetComponent<CharacterBody>().baseNameToken;
            survivorDef.descriptionToken = Tokens.prefix + "DESCRIPTION";
            ContentPacks.contentPack.bodyPrefabs.Add(bodyPrefab);
            ContentPacks.contentPack.survivorDefs.Add(survivorDef);
        }

        // No item display rule is defined: the rule set is empty.
        internal void SetItemDisplays()
        {
            bodyPrefab.GetComponent<ModelLocator>().modelTransform.GetComponent<CharacterModel>().itemDisplayRuleSet = ScriptableObject.CreateInstance<ItemDisplayRuleSet>();
        }
    }
}

/*
 * Builds the Irelia body prefab in code. It gets a CharacterBody with base stats, its health,
 * team, motion, input and network components, one skill per slot, a state machine and a model.
 * Each SkillDef and SkillFamily goes into the shared content pack as it is made. The model gets a
 * blank renderer per CustomRendererInfo, one sphere hurt box, and one hit box group per skill,
 * each sized from a fresh instance of that skill's state.
 */
using System;
using EntityStates;
using IreliaMod.SkillStates;
using R2API;
using RoR2;
using RoR2.Skills;
using UnityEngine;
using UnityEngine.Networking;

namespace IreliaMod.Modules.Survivors
{
    internal class MyCharacter : SurvivorBase
    {
        // The art is not in the repository: a blank renderer stands in.
        private static readonly CustomRendererInfo[] rendererInfos = { new CustomRendererInfo { childName = "IreliaMesh" } };

        protected override GameObject CreateBodyPrefab()
        {
            GameObject body = PrefabAPI.InstantiateClone(new GameObject(), "IreliaBody");
            CharacterBody characterBody = body.AddComponent<CharacterBody>();
            characterBody.baseNameToken = Tokens.prefix + "NAME";
            characterBody.baseMaxHealth = 110f;
            characterBody.baseDamage = 12f;
            characterBody.baseMoveSpeed = 7f;
            characterBody.baseJumpPower = 15f;
            // Must be added before CreateModel runs, because the hurt box gets its healthComponent
            // from this component through GetComponent.
            body.AddComponent<HealthComponent>();
            body.AddComponent<TeamComponent>().teamIndex = TeamIndex.Player;
            body.AddComponent<CharacterMotor>();
            body.AddComponent<CharacterDirection>();
            body.AddComponent<InputBankTest>();
            body.AddComponent<NetworkIdentity>();
            SkillLocator skillLocator = body.AddComponent<SkillLocator>();
            // The cooldowns are 4, 8 and 6 seconds. The slot string also forms the token keys,
            // such as prefix + PRIMARY_NAME, that Tokens.AddTokens fills.
            skillLocator.primary = AddSkill(body, typeof(IonianWhirl), "PRIMARY", 4f);
            skillLocator.secondary = AddSkill(body, typeof(DefiantDance), "SECONDARY", 8f);
            skillLocator.utility = AddSkill(body, typeof(BladeSurge), "UTILITY", 6f);
            body.AddComponent<EntityStateMachine>();
            // SurvivorBase.SetItemDisplays and the states' GetModelTransform reach the model root
            // through ModelLocator.
            body.AddComponent<ModelLocator>().modelTransform = CreateModel(body);
            return body;
        }

        private static GenericSkill AddSkill(GameObject body, Type state, string slot, float cooldown)
        {
            SkillDef skillDef = ScriptableObject.CreateInstance<SkillDef>();
            skillDef.activationState = new SerializableEntityStateType(state);
            skillDef.baseRechargeInterval = cooldown;
            skillDef.skillNameToken = Tokens.prefix + slot + "_NAME";
            skillDef.skillDescriptionToken = Tokens.prefix + slot + "_DESCRIPTION";
            SkillFamily skillFamily = ScriptableObject.CreateInstance<SkillFamily>();
            skillFamily.variants = new[] { new SkillFamily.Variant { skillDef = skillDef } };
            ContentPacks.contentPack.skillDefs.Add(skillDef);
            ContentPacks.contentPack.skillFamilies.Add(skillFamily);
            GenericSkill skill = body.AddComponent<GenericSkill>();
            skill._skillFamily = skillFamily;
            return skill;
        }

        private static Transform CreateModel(GameObject body)
        {
            GameObject model = AddChild(body, "mdlIrelia");
            model.AddComponent<Animator>();
            // Each entry becomes a child object with a new MeshRenderer, and the entry's material
            // and overlay flag are copied over.
            model.AddComponent<CharacterModel>().baseRendererInfos = Array.ConvertAll(rendererInfos, info => new CharacterModel.RendererInfo
            {
                renderer = AddChild(model, info.childName).AddComponent<MeshRenderer>(),
                defaultMaterial = info.material,
                ignoreOverlays = info.ignoreOverlays
            });

            GameObject hurtBox = AddChild(model, "HurtBox");
            // The hurt box sits on the entityPrecise layer with a radius of 1, so overlap queries
            // that include that layer can find it.
            hurtBox.layer = LayerIndex.entityPrecise.intVal;
            hurtBox.AddComponent<SphereCollider>().radius = 1f;
            hurtBox.AddComponent<HurtBox>().healthComponent = body.GetComponent<HealthComponent>();

            // The sizes come from fresh state instances: an attackRadius of 3 gives a box of 6 by
            // 6 by 6.
            float surge = new BladeSurge().attackRadius * 2;
            DefiantDance dance = new DefiantDance();
            float danceSize = dance.attackRadius * 2;
            IonianWhirl whirl = new IonianWhirl();
            AddHitBoxGroup(model, "BladeSurge", Vector3.zero, new Vector3(surge, surge, surge));
            // Shifted forward by the radius, the dance box reaches from the model origin to twice
            // the radius ahead, for example from 0 to 6 when the radius is 3.
            AddHitBoxGroup(model, dance.hitboxName, Vector3.forward * dance.attackRadius, new Vector3(danceSize, danceSize, danceSize));
            AddHitBoxGroup(model, "IonianWhirl", Vector3.zero, new Vector3(whirl.attackRadius * 2, whirl.height, whirl.range * 2));
            return model.transform;
        }

        private static void AddHitBoxGroup(GameObject model, string groupName, Vector3 position, Vector3 size)
        {
            GameObject hitBox = AddChild(model, groupName + "HitBox");
            hitBox.transform.localPosition = position;
            hitBox.transform.localScale = size;
            // Each call adds a separate HitBoxGroup with one HitBox, and the groups are told apart
            // only by groupName.
            HitBoxGroup hitBoxGroup = model.AddComponent<HitBoxGroup>();
            hitBoxGroup.groupName = groupName;
            hitBoxGroup.hitBoxes = new[] { hitBox.AddComponent<HitBox>() };
        }

        private static GameObject AddChild(GameObject parent, string name)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            return child;
        }
    }
}

// Stand-in for the game RoR2 and its HG library: bodies, buffs, skills, catalogs, tokens.
using EntityStates;
using RoR2.ContentManagement;
using RoR2.Skills;
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2
{
/// <summary>
/// Gives basic bodies, health, skills, state machines, melee overlap attacks and catalogs;
/// ContentManager.LoadContentPacks fills the catalogs from provider packs, and stats, buffs, skill
/// stock and states advance in FixedUpdate.
/// </summary>
public enum TeamIndex { Player, Monster }
public enum BuffIndex { }
public enum EffectIndex { Invalid = -1 }
public enum DamageColorIndex { Default }
public enum DamageType { Generic }
public struct ProcChainMask { }
public class TeamComponent : MonoBehaviour { public TeamIndex teamIndex; }
public class CharacterDirection : MonoBehaviour { public Vector3 forward, moveVector; }
public struct ButtonState { public bool down; }
public class ModelLocator : MonoBehaviour { public Transform modelTransform; }
public class ItemDisplayRuleSet : ScriptableObject { }
public class HurtBoxGroup : MonoBehaviour { }
public class HitBox : MonoBehaviour { }
public class SphereSearch { public int mask; public float radius; }
public class TimedBuff { public BuffDef buffDef; public float timer; }

public record struct LayerIndex(int intVal)
{
    public static readonly LayerIndex entityPrecise = new(10);
    public int mask => 1 << intVal;
}

public class CharacterBody : NetworkBehaviour
{
    public string baseNameToken;
    public float baseMaxHealth, baseDamage, baseAttackSpeed = 1, baseMoveSpeed, baseJumpPower, baseArmor, baseCrit;
    public float maxHealth, damage, attackSpeed, moveSpeed, jumpPower, armor, crit;
    public List<TimedBuff> timedBuffs = new();
    public HealthComponent healthComponent => GetComponent<HealthComponent>();
    public SkillLocator skillLocator => GetComponent<SkillLocator>();
    public Vector3 corePosition => transform.position;

    private void Awake() => RecalculateStats();
    /// <summary>
    /// Copies the base stats straight across, so level, items and buffs never change them here,
    /// unlike the game, which recomputes every stat from those.
    /// </summary>
    public void RecalculateStats() => On.RoR2.CharacterBody.Run(this, self =>
        (maxHealth, damage, attackSpeed, moveSpeed, jumpPower, armor, crit) = (baseMaxHealth, baseDamage, baseAttackSpeed, baseMoveSpeed, baseJumpPower, baseArmor, baseCrit));

    public int GetBuffCount(BuffDef buffDef) => timedBuffs.Count(b => b.buffDef == buffDef);
    public bool HasBuff(BuffDef buffDef) => GetBuffCount(buffDef) > 0;
    public void AddTimedBuff(BuffDef buffDef, float duration) { timedBuffs.Add(new TimedBuff { buffDef = buffDef, timer = duration }); RecalculateStats(); }
    public void ClearTimedBuffs(BuffDef buffDef) { timedBuffs.RemoveAll(b => b.buffDef == buffDef); RecalculateStats(); }
    private void FixedUpdate()
    {
        timedBuffs.ForEach(b => b.timer -= Time.fixedDeltaTime);
        if (timedBuffs.RemoveAll(b => b.timer <= 0) > 0) RecalculateStats();
    }
}

public class HealthComponent : NetworkBehaviour
{
    public float health;
    public CharacterBody body => GetComponent<CharacterBody>();
    public float fullHealth => body.maxHealth;
    public bool alive => health > 0;
    private void Awake() => health = fullHealth;
    /// <summary>
    /// Only armor reduction and crit doubling are applied here, whereas the game's TakeDamage also
    /// handles shields, barrier and on-hit effects.
    /// </summary>
    public void TakeDamage(DamageInfo damageInfo) =>
        health = Math.Max(0, health - damageInfo.damage * 100 / (100 + body.armor) * (damageInfo.crit ? 2 : 1));
}

public class DamageInfo
{
    public GameObject attacker;
    public bool crit;
    public float damage, procCoefficient;
    public DamageColorIndex damageColorIndex;
    public DamageType damageType;
    public ProcChainMask procChainMask;
    public Vector3 force, position;
}

public class CharacterMotor : MonoBehaviour
{
    public Vector3 velocity, rootMotion;
    public bool useGravity = true;
    public void Jump(float horizontalMultiplier, float verticalMultiplier, bool vault) => velocity.y = GetComponent<CharacterBody>().jumpPower * verticalMultiplier;
    private void FixedUpdate() => (transform.position, rootMotion) = (transform.position + velocity * Time.fixedDeltaTime + rootMotion, Vector3.zero);
}

public class InputBankTest : MonoBehaviour { public Vector3 aimDirection = Vector3.forward; public ButtonState skill2; }
public class SkillLocator : MonoBehaviour { public GenericSkill primary, secondary, utility, special; }

public class GenericSkill : MonoBehaviour
{
    public SkillFamily _skillFamily;
    public int stock;
    public float rechargeStopwatch;
    public SkillDef skillDef => _skillFamily.variants[0].skillDef;
    private void Awake() => Reset();
    public void Reset() => (stock, rechargeStopwatch) = (_skillFamily ? skillDef.baseMaxStock : 0, 0);
    public bool ExecuteIfReady()
    {
        EntityStateMachine machine = GetComponent<EntityStateMachine>();
        if (stock < 1 || (machine.nextState ?? machine.state)?.GetMinimumInterruptPriority() > skillDef.interruptPriority) return false;
        machine.SetNextState((EntityState)Activator.CreateInstance(skillDef.activationState.stateType));
        stock--;
        return true;
    }
    private void FixedUpdate()
    {
        if (stock < skillDef.baseMaxStock && (rechargeStopwatch += Time.fixedDeltaTime) >= skillDef.baseRechargeInterval) (stock, rechargeStopwatch) = (stock + 1, 0);
    }
}

// A next state is taken at the next step.
public class EntityStateMachine : MonoBehaviour
{
    public EntityState state, nextState;
    public void SetNextState(EntityState newState) => nextState = newState;
    /// <summary>
    /// Always enters Idle here, whereas the game enters the main state type set on the machine.
    /// </summary>
    public void SetNextStateToMain() => nextState = new Idle();

    private void FixedUpdate()
    {
        if (state == null) nextState ??= new Idle();
        if (nextState != null)
        {
            state?.OnExit();
            (state, nextState) = (nextState, null);
            state.outer = this;
            state.OnEnter();
        }
        state.FixedUpdate();
    }
}

public class CharacterModel : MonoBehaviour
{
    public RendererInfo[] baseRendererInfos;
    public ItemDisplayRuleSet itemDisplayRuleSet;
    public struct RendererInfo { public Renderer renderer; public Material defaultMaterial; public bool ignoreOverlays; }
}

public class HitBoxGroup : MonoBehaviour { public string groupName; public HitBox[] hitBoxes; }
public class HurtBox : MonoBehaviour { public HealthComponent healthComponent; public TeamIndex teamIndex => healthComponent.GetComponent<TeamComponent>().teamIndex; }

public class OverlapAttack
{
    public GameObject attacker, inflictor;
    public bool isCrit;
    public float damage, procCoefficient;
    public DamageColorIndex damageColorIndex;
    public DamageType damageType;
    public ProcChainMask procChainMask;
    public Vector3 forceVector;
    public TeamIndex teamIndex;
    public HitBoxGroup hitBoxGroup;

    public void Fire(List<HurtBox> hitResults)
    {
        // Boxes are tested without their rotation, unlike the game, which orients each overlap by
        // its hit box.
        foreach (HitBox box in hitBoxGroup.hitBoxes)
            foreach (Collider collider in Physics.OverlapBox(box.transform.position, box.transform.lossyScale * 0.5f, Quaternion.identity, LayerIndex.entityPrecise.mask))
            {
                HurtBox hurtBox = collider.GetComponent<HurtBox>();
                if (hurtBox.teamIndex == teamIndex || hitResults.Exists(h => h.healthComponent == hurtBox.healthComponent)) continue;
                // Force, proc coefficient, damage type and damage colour are not passed on here,
                // though the game's attack delivers them with each hit.
                hurtBox.healthComponent.TakeDamage(new DamageInfo { attacker = attacker, damage = damage, crit = isCrit });
                hitResults.Add(hurtBox);
            }
    }
}

public class BuffDef : ScriptableObject { public BuffIndex buffIndex; public bool canStack, isDebuff; }
public class SurvivorDef : ScriptableObject { public GameObject bodyPrefab; public string displayNameToken, descriptionToken; }
public record EffectDef(GameObject prefab);
public static class BuffCatalog { internal static BuffDef[] buffDefs; public static BuffDef GetBuffDef(BuffIndex buffIndex) => buffDefs[(int)buffIndex]; }

public static class BodyCatalog { internal static GameObject[] bodyPrefabs; public static GameObject FindBodyPrefab(string bodyName) => Array.Find(bodyPrefabs, b => b.name == bodyName); }
public static class EffectCatalog { internal static EffectDef[] effectDefs; public static EffectIndex FindEffectIndexFromPrefab(GameObject prefab) => (EffectIndex)Array.FindIndex(effectDefs, e => e.prefab == prefab); }

public static class Language
{
    internal static Dictionary<string, string> strings = new();
    public static string GetString(string token) => strings.GetValueOrDefault(token, token);
}

public static class Util
{
    public static List<string> playedSounds = new(); // no audio engine: each sound event is recorded
    public static void PlaySound(string soundString, GameObject gameObject) => playedSounds.Add(soundString);
    public static GameObject FindNetworkObject(NetworkInstanceId id) => NetworkIdentity.spawned[id.Value];
}
}

namespace RoR2.Skills
{
public class SkillDef : ScriptableObject
{
    public SerializableEntityStateType activationState;
    public InterruptPriority interruptPriority;
    public float baseRechargeInterval;
    public int baseMaxStock = 1;
    public string skillNameToken, skillDescriptionToken;
}

public class SkillFamily : ScriptableObject { public Variant[] variants; public struct Variant { public SkillDef skillDef; } }
}

namespace RoR2.ContentManagement
{
public record struct ReadOnlyContentPack(ContentPack src);
public interface IContentPackProvider { ContentPack GenerateContentPack(); }

public class ContentPack
{
    public List<GameObject> bodyPrefabs = new();
    public List<SurvivorDef> survivorDefs = new();
    public List<SkillDef> skillDefs = new();
    public List<SkillFamily> skillFamilies = new();
    public List<Type> entityStateTypes = new();
    public List<BuffDef> buffDefs = new();
    public List<EffectDef> effectDefs = new();
}

public static class ContentManager
{
    public static event Action<Action<IContentPackProvider>> collectContentPackProviders;
    public static event Action<HG.ReadOnlyArray<ReadOnlyContentPack>> onContentPacksAssigned;

    public static void LoadContentPacks()
    {
        var packs = new List<ContentPack>();
        collectContentPackProviders?.Invoke(provider => packs.Add(provider.GenerateContentPack()));
        BodyCatalog.bodyPrefabs = packs.SelectMany(p => p.bodyPrefabs).ToArray();
        EffectCatalog.effectDefs = packs.SelectMany(p => p.effectDefs).ToArray();
        BuffCatalog.buffDefs = packs.SelectMany(p => p.buffDefs).ToArray();
        for (int i = 0; i < BuffCatalog.buffDefs.Length; i++) BuffCatalog.buffDefs[i].buffIndex = (BuffIndex)i;
        onContentPacksAssigned?.Invoke(new(packs.Select(p => new ReadOnlyContentPack(p)).ToArray()));
    }
}
}

namespace RoR2.Audio { public enum NetworkSoundEventIndex { Invalid = -1 } }

namespace HG { public record struct ReadOnlyArray<T>(T[] src); }

// Stand-in for the game's EntityStates: the states that a body's state machine runs.
using RoR2;
using UnityEngine;

namespace EntityStates;

public enum InterruptPriority { Any, Skill, Stun }
public class BaseSkillState : BaseState { }
public class Idle : EntityState { }

public record struct SerializableEntityStateType(Type stateType);

public class EntityState
{
    public EntityStateMachine outer;
    public float fixedAge;
    public GameObject gameObject => outer.gameObject;
    protected CharacterBody characterBody => outer.GetComponent<CharacterBody>();
    protected HealthComponent healthComponent => characterBody.healthComponent;
    protected TeamComponent teamComponent => outer.GetComponent<TeamComponent>();
    protected CharacterMotor characterMotor => outer.GetComponent<CharacterMotor>();
    protected CharacterDirection characterDirection => outer.GetComponent<CharacterDirection>();
    protected InputBankTest inputBank => outer.GetComponent<InputBankTest>();
    protected bool isAuthority => characterBody.hasAuthority;
    public virtual void OnEnter() { }
    public virtual void OnExit() { }
    public virtual void FixedUpdate() => fixedAge += Time.fixedDeltaTime;
    public virtual InterruptPriority GetMinimumInterruptPriority() => InterruptPriority.Any;
    protected Ray GetAimRay() => new Ray(characterBody.corePosition, inputBank.aimDirection);
    protected Transform GetModelTransform() => outer.GetComponent<ModelLocator>().modelTransform;
    protected Animator GetModelAnimator() => GetModelTransform().GetComponent<Animator>();
    protected TeamIndex GetTeam() => teamComponent.teamIndex;
    /// <summary>
    /// This stub only records the state name and ignores the layer, the playback-rate parameter and
    /// the durations. The game's version crossfades on the named layer and sets that rate parameter
    /// from the duration.
    /// </summary>
    protected void PlayCrossfade(string layerName, string animationStateName, string playbackRateParam, float duration, float crossfadeDuration) =>
        GetModelAnimator().CrossFadeInFixedTime(animationStateName, crossfadeDuration);
}

public class BaseState : EntityState
{
    protected float damageStat => characterBody.damage;
    protected float attackSpeedStat => characterBody.attackSpeed;
    protected float moveSpeedStat => characterBody.moveSpeed;
    protected bool RollCrit() => Random.Shared.NextSingle() * 100 < characterBody.crit;
    protected void StartAimMode(float duration, bool snap) => characterDirection.forward = GetAimRay().direction;
}

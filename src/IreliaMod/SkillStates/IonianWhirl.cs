/*
 * Spinning skill state that lasts a fixed time. On the authority it fires repeated overlap attacks
 * with the "IonianWhirl" hit box group, at an interval set from attack speed on entry. A VFX
 * instance is spawned at the aim origin and follows it each step. The first hit that lands grants
 * a fervor stack, and exit then refreshes stacks before stopping the effect.
 */
using EntityStates;
using IreliaMod.Modules;
using R2API.Networking;
using R2API.Utils;
using RoR2;
using RoR2.Audio;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using IreliaMod.SkillStates.Irelia;

namespace IreliaMod.SkillStates
{
    [R2APISubmoduleDependency(nameof(NetworkingAPI))]
    public class IonianWhirl : BaseSkillState
    {
        public float baseDuration = 3.0f;
        public double timeBetweenAttacks;
        public float attackRadius = 14.0f;
        private int numberOfHitsDelivered = 0;
        public float range = 14.0f;
        public float height = 2.0f;
        public float damagePerAttack = 0.5f;
        public float procCoefficientPerAttack = 0.5f;
        public float speedCoefficient = 10;
        public EffectIndex effectIndex;
        public bool passiveIsApplied = false;

        public Animator animator;
        public GameObject ionianWhirlVFX;
        protected NetworkSoundEventIndex impactSound;
        public override void OnEnter()
        {
            base.OnEnter();
            // The number of hits is floor(attackSpeed × 12) spread over the duration: attack speed
            // 1 gives 12 hits 0.25 s apart, and 1.3 gives floor(15.6) = 15 hits 0.2 s apart.
            timeBetweenAttacks = baseDuration / Math.Floor(attackSpeedStat * 12);
            effectIndex = EffectCatalog.FindEffectIndexFromPrefab(Assets.ionianWhirlVFX);
            
            animator = GetModelAnimator();
            animator.SetBool("IonianWhirlIsFinished", false);
            PlayCrossfade("Gesture, Override", "IonianWhirl", "IonianWhirl.playbackRate", this.baseDuration, 0.05f);
            ionianWhirlVFX = UnityEngine.Object.Instantiate(Assets.ionianWhirlVFX, GetAimRay().origin, Quaternion.identity);
        }

        public override void OnExit()
        {
            base.OnExit();
            // Refreshes only when a hit landed during this whirl, pairing with the single addStack
            // in attack.
            if (passiveIsApplied)
            {
                IonianFervor.refreshStacks(base.characterBody);
            }
            animator.SetBool("IonianWhirlIsFinished", true);
            // Stops emission and clears live particles so the effect vanishes at once on exit.
            ionianWhirlVFX.GetComponent<ParticleSystem>().Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            ionianWhirlVFX.transform.position = GetAimRay().origin;
			if (base.fixedAge >= this.baseDuration && base.isAuthority)
			{
                this.outer.SetNextStateToMain();
                return;
            }
            // Hit n fires on the first step where fixedAge exceeds n × interval, so hit 0 fires on
            // the first step. At most one hit fires per step, so an interval shorter than a step
            // lets hits fall behind.
            if (isAuthority && (numberOfHitsDelivered * timeBetweenAttacks) < fixedAge )
            {                   
                attack();
                numberOfHitsDelivered++;
            }
		}

        public void attack()
        {
            Util.PlaySound("IonianWhirl", base.gameObject);
            HitBoxGroup hitBoxGroup = Array.Find<HitBoxGroup>(GetModelTransform().GetComponents<HitBoxGroup>(), (HitBoxGroup element) => element.groupName == "IonianWhirl");
            // The sound plays on every copy; only the authority goes on to deal damage.
            if (!isAuthority)
            {
                return;
            }
            OverlapAttack overlapAttack = new OverlapAttack();
            overlapAttack.attacker = gameObject;
            overlapAttack.isCrit = RollCrit();
            overlapAttack.damage = damageStat * damagePerAttack;
            overlapAttack.damageColorIndex = DamageColorIndex.Default;
            overlapAttack.damageType = DamageType.Generic;
            overlapAttack.procChainMask = default(ProcChainMask);
            overlapAttack.procCoefficient = procCoefficientPerAttack;
            overlapAttack.forceVector = Vector3.zero;
            overlapAttack.inflictor = gameObject;
            overlapAttack.teamIndex = GetTeam();
            overlapAttack.hitBoxGroup = hitBoxGroup;
            List<HurtBox> hits = new List<HurtBox>();
            overlapAttack.Fire(hits);
            foreach (var enemy in hits)
            {
                // The flag limits the stack to one per whirl, however many targets and hits there
                // are.
                if (!passiveIsApplied)
                {
                    IonianFervor.addStack(base.characterBody);
                    passiveIsApplied = true;
                }
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
		{
            return InterruptPriority.Skill;
		}
    }
}

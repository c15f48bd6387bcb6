/*
 * Dash skill state. On entry it fixes the aim direction and turns off gravity, then each fixed
 * step pushes the character along that direction until a collider is within stopping range or the
 * duration ends. Only the authority resolves the hit: it adds a fervor stack and fires an overlap
 * attack with the "BladeSurge" hit box group. It then passes each struck hurt box to
 * CheckResetNetworking.ResetUtilIfDead. Exit restores gravity and stops the body.
 */
using EntityStates;
using IreliaMod;
using R2API.Networking;
using R2API.Utils;
using RoR2;
using RoR2.Audio;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
namespace IreliaMod.SkillStates
{
    [R2APISubmoduleDependency(nameof(NetworkingAPI))]
    public class BladeSurge : BaseSkillState
    {
        /// <summary>
        /// Dash length in seconds; the authority leaves the state once fixedAge reaches it, even if
        /// nothing was hit.
        /// </summary>
        public float baseDuration = 0.5f;

        public float damageCoefficient = 3.0f;
        public float attackRadius = 3.0f;
        public float enemyStopRadius = 2.0f;
        public float speedCoefficient = 10;

        private List<HurtBoxGroup> alreadyDamaged = new List<HurtBoxGroup>();
        private Vector3 dashDirection;

        public Animator animator;
        protected NetworkSoundEventIndex impactSound;

        private SphereSearch sphereSearch;
        private List<HurtBox> enemyHurtBoxHits;
        private Vector3 dashVelocity;

        public override void OnEnter()
        {
            base.OnEnter();
            Util.PlaySound("BladeSurge", base.gameObject);

            sphereSearch = new SphereSearch();
            sphereSearch.mask = LayerIndex.entityPrecise.mask;
            sphereSearch.radius = this.attackRadius;

            enemyHurtBoxHits = new List<HurtBox>();
            // The direction is taken once at entry, so turning the camera mid-dash does not steer
            // it.
            dashDirection = GetAimRay().direction.normalized;
            // Scaled by move speed: at moveSpeedStat 7 this is 7 × 10 = 70 units per second along
            // the aim.
            dashVelocity = this.dashDirection * (this.moveSpeedStat) * speedCoefficient;

            base.characterMotor.useGravity = false;
            base.characterMotor.Jump(0, .1f, false);
            animator = GetModelAnimator();

            animator.SetBool("BladeSurgeIsFinished", false);

            PlayCrossfade("Gesture, Override", "BladeSurge", "BladeSurge.playbackRate", this.baseDuration, 0.05f);
        }

        public override void OnExit()
        {
            base.OnExit();

            base.characterMotor.useGravity = true;
            base.characterMotor.velocity = Vector3.zero;
            animator.SetBool("BladeSurgeIsFinished", true);
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (base.fixedAge >= this.baseDuration && base.isAuthority)
            {
                outer.SetNextStateToMain();
                return;
            }

            characterDirection.forward = dashDirection;
            // Velocity uses the bare coefficient while root motion adds the move-speed-scaled
            // dashVelocity every step, so the distance covered grows with move speed.
            base.characterMotor.velocity = dashDirection * speedCoefficient;
            characterDirection.moveVector = dashVelocity;
            this.characterMotor.rootMotion += this.dashVelocity * Time.fixedDeltaTime;

            // Any collider on the precise entity layer within 2 units of the body core counts;
            // more than one is needed to stop, so a single collider in range does not end the
            // dash.
            Collider[] collidersDetected = Physics.OverlapSphere(characterBody.corePosition, enemyStopRadius, LayerIndex.entityPrecise.mask);
            if (collidersDetected.Length > 1)
            {
                base.characterMotor.velocity = Vector3.zero;
                // Non-authority copies just return to the main state; damage and stacks are
                // produced only on the authority.
                if (!base.isAuthority) { this.outer.SetNextStateToMain(); }
                else
                {
                    Irelia.IonianFervor.addStack(base.characterBody);
                    HitBoxGroup hitBoxGroup = Array.Find<HitBoxGroup>(GetModelTransform().GetComponents<HitBoxGroup>(), (HitBoxGroup element) => element.groupName == "BladeSurge");

                    OverlapAttack attack = new OverlapAttack();
                    attack.attacker = gameObject;
                    attack.isCrit = RollCrit();
                    attack.damage = damageStat * damageCoefficient;
                    attack.damageColorIndex = DamageColorIndex.Default;
                    attack.damageType = DamageType.Generic;
                    attack.procChainMask = default(ProcChainMask);
                    attack.procCoefficient = 1;
                    attack.forceVector = Vector3.zero;
                    attack.inflictor = gameObject;
                    attack.teamIndex = GetTeam();
                    attack.hitBoxGroup = hitBoxGroup;
                    List<HurtBox> hits = new List<HurtBox>();
                    attack.Fire(hits);

                    foreach (var enemy in hits)
                    {
                        
                        // Called once per hurt box returned by Fire; whether anything is reset is
                        // left to ResetUtilIfDead.
                        Modules.CheckResetNetworking.ResetUtilIfDead(base.characterBody, enemy.healthComponent, gameObject);
                    }

                    // The dash ends on first contact, so at most one attack is fired per use.
                    outer.SetNextStateToMain();

                }
                
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            // Only interrupts of Skill priority or higher can cut the dash short.
            return InterruptPriority.Skill;
        }

    }
}

/*
 * Charge-and-release skill state. While the skill is held, the character is frozen in place under
 * an armor buff and a VFX box tracks the aim. Releasing the second skill button, or reaching the
 * full charge time, calls attack with the fraction charged, which scales damage. attack sends the
 * blade message, then on the authority builds a box from the named hit box's scale. It damages
 * each enemy body inside once, grants one fervor stack and marks survivors. OnExit clears the
 * armor buff and restores movement.
 */
using EntityStates;
using IreliaMod;
using IreliaMod.Modules;
using R2API.Networking;
using R2API.Utils;
using RoR2;
using RoR2.Audio;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

namespace IreliaMod.SkillStates
{
    [R2APISubmoduleDependency(nameof(NetworkingAPI))]
    public class DefiantDance : BaseSkillState
    {
        /// <summary>
        /// Maximum charge time in seconds; also the armor buff's duration and, plus half a second,
        /// the aim-mode time.
        /// </summary>
        public float baseDuration = 3.0f;
        /// <summary>
        /// Damage multiplier at full charge; partial charges scale it linearly.
        /// </summary>
        public float maxDamageCoefficient = 4f;
        public float attackRadius = 3.0f;
        public float enemyStopRadius = 2.0f;
        /// <summary>
        /// Distance in front of the aim origin where the VFX box sits, both at entry and while it
        /// follows the aim.
        /// </summary>
        public float vfxBoxDistanceFromIrelia = 1.5F;
        public String hitboxName = "DefiantDance";
        public Vector3 startShapePosition;
        public Quaternion startShapeRotation;
        private Vector3 previousDirection;
        private Vector3 startingPosition;
        public Animator animator;
        protected NetworkSoundEventIndex impactSound;

        public override void OnEnter()
        {
            base.OnEnter();
            Util.PlaySound("DefiantDanceCharging", base.gameObject);

            startingPosition = GetAimRay().origin;
            previousDirection = GetAimRay().direction.normalized;

            // The armor buff lasts the full charge time; the stat hook turns it into +50 armor,
            // and OnExit clears it early if the throw comes sooner.
            NetworkingHelpers.ApplyBuff(base.characterBody, Buffs.armorBuff.buffIndex, 1, this.baseDuration);

            startShapePosition = startingPosition + (this.previousDirection * this.vfxBoxDistanceFromIrelia);
            startShapeRotation = Quaternion.LookRotation(this.previousDirection, Vector3.up);

            DefiantDanceVFX.instantiateVFX(startShapePosition, startShapeRotation);

            base.characterMotor.velocity = Vector3.zero;
            base.characterMotor.useGravity = false;
            // With the motor disabled and velocity zeroed, the character stays in place for the
            // whole charge.
            base.characterMotor.enabled = false;
            this.StartAimMode(0.5f + this.baseDuration, false);
            animator = GetModelAnimator();

            animator.SetBool("DefiantDanceIsCharging", true);

            PlayCrossfade("Gesture, Override", "DefiantDance", "DefiantDance.playbackRate", this.baseDuration, 0.05f);
        }





        public override void OnExit()
        {
            base.OnExit();

            animator.SetBool("DefiantDanceIsCharging", false);

            // Removes any remaining timed armor buff, so an early release does not keep the armor
            // for the rest of its duration.
            base.characterBody.ClearTimedBuffs(Buffs.armorBuff);

            base.characterMotor.enabled = true;
            base.characterMotor.useGravity = true;
            animator = GetModelAnimator();

            
            base.characterMotor.velocity = Vector3.zero;
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            // The VFX is re-placed every step from the current aim, so it turns with the camera
            // while charging.
            DefiantDanceVFX.moveVFX(GetAimRay().origin + (GetAimRay().direction.normalized * this.vfxBoxDistanceFromIrelia), Quaternion.LookRotation(this.GetAimRay().direction.normalized, Vector3.up));
            base.characterMotor.velocity = Vector3.zero;

            if (base.fixedAge >= this.baseDuration && base.isAuthority)
            {
                this.attack(1f);
                this.outer.SetNextStateToMain();
                return;
            }
            if (base.isAuthority && !base.inputBank.skill2.down)
            {
                // Letting go scales damage by the charged fraction: release at 1.5 s of 3 s gives
                // 0.5, so damage is damageStat × 4 × 0.5 = 2 × damageStat.
                this.attack(base.fixedAge / this.baseDuration);
                this.outer.SetNextStateToMain();
                return;
            }
        }

        /// <summary>
        /// percentage is expected in 0..1 and multiplies maxDamageCoefficient directly.
        /// </summary>
        public void attack(float percentage)
        {
            Util.PlaySound("StopDefiantDanceCharging", base.gameObject);
            Util.PlaySound("DefiantDanceThrowing", base.gameObject);
            Util.PlaySound("DefiantDanceThrowing", base.gameObject);
            Util.PlaySound("DefiantDanceThrowing", base.gameObject);
            Util.PlaySound("DefiantDanceThrowing", base.gameObject);
            Util.PlaySound("DefiantDanceThrowing", base.gameObject);

            animator.SetBool("DefiantDanceIsCharging", false);
            Vector3 aimDirection = GetAimRay().direction.normalized;
            bool IonianFervorHasBeenApplied = false;

            // Sent before the authority check, unlike the damage below.
            DefiantDanceVFXNetworking.SendBlades();

            if (!isAuthority) { return; }
            HitBoxGroup hitBoxGroup = null; 
            Transform modelTransform = base.GetModelTransform();
            if (modelTransform)
            {
                hitBoxGroup = Array.Find<HitBoxGroup>(modelTransform.GetComponents<HitBoxGroup>(), (HitBoxGroup element) => element.groupName == this.hitboxName);
            }


            //keep your hitbox inside neutral pose of the animation
            Transform hitBoxTransform = hitBoxGroup.hitBoxes[0].transform;
            Vector3 hitBoxPosition = hitBoxTransform.position;
            Vector3 halfExtents = hitBoxTransform.lossyScale * 0.5f;
            Vector3 direction = base.GetAimRay().direction;
            Quaternion orientation = Quaternion.LookRotation(direction, Vector3.up);
            // The box keeps the hit box's size but not its placement. It sits along the current
            // aim at the hit box's distance from the aim origin and is rotated to face the aim, so
            // it points wherever the player is aiming.
            Collider[] colliders = Physics.OverlapBox(base.GetAimRay().origin + direction.normalized * Vector3.Distance(hitBoxPosition, base.GetAimRay().origin), halfExtents, orientation, LayerIndex.entityPrecise.mask);

            DamageInfo damageInfo = new DamageInfo();
            damageInfo.attacker = base.gameObject;
            damageInfo.crit = base.RollCrit();
            damageInfo.damage = this.damageStat * this.maxDamageCoefficient * percentage;
            damageInfo.damageColorIndex = DamageColorIndex.Default;
            damageInfo.damageType = DamageType.Generic;
            damageInfo.procChainMask = default(ProcChainMask);
            damageInfo.procCoefficient = 1;
            damageInfo.force = Vector3.zero; 
           
            // Tracks bodies already hit, since one body can have several hurt boxes inside the box
            // and should be damaged only once.
            List<HealthComponent> damagedHealthComponents = new List<HealthComponent>();
            for (int i = 0; i < colliders.Length; i++)
            {
                    HurtBox hurtBox = colliders[i].GetComponent<HurtBox>();
                HealthComponent healthComponent = hurtBox.healthComponent;
                // Skips missing health components, the caster itself, bodies already hit and hurt
                // boxes on the caster's team.
                if (healthComponent && healthComponent != base.healthComponent && !damagedHealthComponents.Contains(healthComponent) && hurtBox.teamIndex != base.teamComponent.teamIndex)
                {
                    damageInfo.position = healthComponent.transform.position;
                    NetworkingHelpers.DealDamage(damageInfo, hurtBox, true, true, true);
                    damagedHealthComponents.Add(healthComponent);
                    // At most one fervor stack per throw, however many enemies were hit.
                    if (!IonianFervorHasBeenApplied)
                    {
                        Irelia.IonianFervor.addStack(base.characterBody);
                        IonianFervorHasBeenApplied = true;
                    }

                    // Applies the 5-second mark only to bodies still alive after the damage call.
                    if (healthComponent.alive)
                    {
                        NetworkingHelpers.ApplyBuff(healthComponent.body, Buffs.mark.buffIndex, 1, 5.0f);
                    }
                }
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            // Stun priority means Skill-level interrupts cannot cancel the charge.
            return InterruptPriority.Stun;
        }
    }
}

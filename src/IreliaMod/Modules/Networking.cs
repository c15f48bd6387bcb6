/*
 * Carries the skills' effects between peers as R2API messages and request/reply pairs, and names
 * every body by its network id. For fervor, a GetBuffCount request makes the server read the
 * body's stack count; its reply then sends a message that clears the stacks and re-adds that many,
 * plus one when a stack is being added. For the reset, CheckResetStruct asks the server whether
 * the target is dead, and only if it is does it tell clients to reset the body's utility skill.
 * The other messages end the charge effect, clear marks or deal damage on whichever peer receives
 * them.
 */
using R2API.Networking;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;

namespace IreliaMod.Modules
{
    internal static class PingAttempt
    {
        internal static void getBuffCount(CharacterBody body, bool isAddingStack) =>
            new GetBuffCount { body = body.netId, isAddingStack = isAddingStack }.Send<GetBuffCount, GetBuffCountReply>(NetworkDestination.Server);

        /// <summary>
        /// Every handler that gets a body id resolves it here, so the id must name a spawned object
        /// that has a CharacterBody.
        /// </summary>
        internal static CharacterBody FindBody(NetworkInstanceId id) => Util.FindNetworkObject(id).GetComponent<CharacterBody>();
    }

    internal static class CheckResetNetworking
    {
        internal static void ResetUtilIfDead(CharacterBody body, HealthComponent target, GameObject attacker) =>
            new CheckResetStruct { body = body.netId, target = target.netId }.Send<CheckResetStruct, CheckResetStructReply>(NetworkDestination.Server);
    }

    internal static class DefiantDanceVFXNetworking
    {
        internal static void SendBlades() => new SendBladesStruct().Send(NetworkDestination.Clients);
    }

    public struct GetBuffCount : INetRequest<GetBuffCount, GetBuffCountReply>
    {
        public NetworkInstanceId body;
        public bool isAddingStack;
        /// <summary>
        /// Serialize and Deserialize must keep the same field order and types, here the id and then
        /// the flag. Changing one side alone misreads every field that follows.
        /// </summary>
        public void Serialize(NetworkWriter writer) { writer.Write(body); writer.Write(isAddingStack); }
        public void Deserialize(NetworkReader reader) { body = reader.ReadNetworkId(); isAddingStack = reader.ReadBoolean(); }

        /// <summary>
        /// Runs on the server. count is the fervor stack total at that moment, and the flag is
        /// echoed back unchanged.
        /// </summary>
        public GetBuffCountReply OnRequestReceived() => new GetBuffCountReply { body = body, count = PingAttempt.FindBody(body).GetBuffCount(Buffs.ionianFervor), isAddingStack = isAddingStack };
    }

    public struct GetBuffCountReply : INetRequestReply<GetBuffCount, GetBuffCountReply>
    {
        public NetworkInstanceId body;
        public int count;
        public bool isAddingStack;
        public void Serialize(NetworkWriter writer) { writer.Write(body); writer.Write(count); writer.Write(isAddingStack); }
        public void Deserialize(NetworkReader reader) { body = reader.ReadNetworkId(); count = reader.ReadInt32(); isAddingStack = reader.ReadBoolean(); }

        /// <summary>
        /// With 3 stacks and isAddingStack true, the server is told to set 4 stacks. With false it
        /// sets the same 3 again, which only refreshes them.
        /// </summary>
        public void OnReplyReceived() =>
            new ClearTimedBuffsStructIonianFervor { body = body, count = count + (isAddingStack ? 1 : 0) }.Send(NetworkDestination.Server);
    }

    // Sets count fervor stacks, each for the full duration.
    public struct ClearTimedBuffsStructIonianFervor : INetMessage
    {
        public NetworkInstanceId body;
        public int count;
        public void Serialize(NetworkWriter writer) { writer.Write(body); writer.Write(count); }
        public void Deserialize(NetworkReader reader) { body = reader.ReadNetworkId(); count = reader.ReadInt32(); }

        public void OnReceived()
        {
            CharacterBody characterBody = PingAttempt.FindBody(body);
            // Clearing first drops each old stack's remaining time, so all the stacks then expire
            // together 6 s after this runs. A count of zero simply removes fervor.
            characterBody.ClearTimedBuffs(Buffs.ionianFervor);
            for (int i = 0; i < count; i++) characterBody.AddTimedBuff(Buffs.ionianFervor, Buffs.ionianFervorDuration);
        }
    }

    public struct CheckResetStruct : INetRequest<CheckResetStruct, CheckResetStructReply>
    {
        public NetworkInstanceId body, target;
        public void Serialize(NetworkWriter writer) { writer.Write(body); writer.Write(target); }
        public void Deserialize(NetworkReader reader) { body = reader.ReadNetworkId(); target = reader.ReadNetworkId(); }

        /// <summary>
        /// isDead reflects the target's alive flag at the moment the server handles the request.
        /// </summary>
        public CheckResetStructReply OnRequestReceived() =>
            new CheckResetStructReply { body = body, isDead = !Util.FindNetworkObject(target).GetComponent<HealthComponent>().alive };
    }

    public struct CheckResetStructReply : INetRequestReply<CheckResetStruct, CheckResetStructReply>
    {
        public NetworkInstanceId body;
        public bool isDead;
        public void Serialize(NetworkWriter writer) { writer.Write(body); writer.Write(isDead); }
        public void Deserialize(NetworkReader reader) { body = reader.ReadNetworkId(); isDead = reader.ReadBoolean(); }

        /// <summary>
        /// A living target sends nothing, so the utility cooldown keeps running.
        /// </summary>
        public void OnReplyReceived() { if (isDead) new ResetSkillStruct { body = body }.Send(NetworkDestination.Clients); }
    }

    public struct ResetSkillStruct : INetMessage
    {
        public NetworkInstanceId body;
        public void Serialize(NetworkWriter writer) => writer.Write(body);
        public void Deserialize(NetworkReader reader) => body = reader.ReadNetworkId();

        public void OnReceived()
        {
            CharacterBody characterBody = PingAttempt.FindBody(body);
            // Every client receives this, but only the one with authority over the body resets its
            // utility skill.
            if (characterBody.hasAuthority) characterBody.skillLocator.utility.Reset();
        }
    }

    public struct SendBladesStruct : INetMessage
    {
        public void Serialize(NetworkWriter writer) { }
        public void Deserialize(NetworkReader reader) { }
        public void OnReceived() => DefiantDanceVFX.endVFX();
    }

    public struct ClearTimedBuffsStructMark : INetMessage
    {
        public NetworkInstanceId body;
        public void Serialize(NetworkWriter writer) => writer.Write(body);
        public void Deserialize(NetworkReader reader) => body = reader.ReadNetworkId();
        /// <summary>
        /// Removes every mark stack from the body on the receiving peer.
        /// </summary>
        public void OnReceived() => PingAttempt.FindBody(body).ClearTimedBuffs(Buffs.mark);
    }

    public struct TakeDamageStruct : INetMessage
    {
        public NetworkInstanceId target, attacker;
        public float damage;
        public void Serialize(NetworkWriter writer) { writer.Write(target); writer.Write(attacker); writer.Write(damage); }
        public void Deserialize(NetworkReader reader) { target = reader.ReadNetworkId(); attacker = reader.ReadNetworkId(); damage = reader.ReadSingle(); }

        /// <summary>
        /// The DamageInfo carries only attacker and damage, and every other field keeps its
        /// default.
        /// </summary>
        public void OnReceived() =>
            Util.FindNetworkObject(target).GetComponent<HealthComponent>().TakeDamage(new DamageInfo { attacker = Util.FindNetworkObject(attacker), damage = damage });
    }
}

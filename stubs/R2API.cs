// Stand-in for R2API; this process is server and client at once.
using RoR2;
using UnityEngine;
using UnityEngine.Networking;

namespace R2API
{
public static class PrefabAPI
{
    // The copy is a prefab: it and all under it stay out of the scene.
    public static GameObject InstantiateClone(GameObject g, string nameToSet, bool registerNetwork = true)
    {
        GameObject prefab = UnityEngine.Object.Instantiate(g);
        (prefab.name, prefab.isPrefab) = (nameToSet, true);
        return prefab;
    }
}

public static class LanguageAPI { public static void Add(string key, string value) => Language.strings[key] = value; }
}

namespace R2API.Utils
{
public enum CompatibilityLevel { EveryoneMustHaveMod }
public enum VersionStrictness { EveryoneNeedSameModVersion }
public class NetworkCompatibility(CompatibilityLevel compatibility, VersionStrictness versionStrictness) : Attribute { }
public class R2APISubmoduleDependency(params string[] submodules) : Attribute { }
}

namespace R2API.Networking
{
public enum NetworkDestination { Clients = 1, Server = 2 }

public static class NetworkingAPI
{
    private static readonly HashSet<Type> registered = new();
    public static void RegisterMessageType<T>() where T : INetMessage, new() => registered.Add(typeof(T));
    public static void RegisterRequestTypes<TRequest, TReply>() => registered.UnionWith([typeof(TRequest), typeof(TReply)]);

    // Writes the message to bytes and reads them into a fresh instance, as a receiver would.
    private static T Transmit<T>(T message) where T : ISerializableObject, new()
    {
        if (!registered.Contains(typeof(T))) throw new InvalidOperationException(typeof(T) + " is not registered");
        var writer = new NetworkWriter();
        message.Serialize(writer);
        T received = new T();
        received.Deserialize(new NetworkReader(writer));
        return received;
    }

    /// <summary>
    /// Delivery here is immediate and in-process, and the destination is ignored. R2API sends the
    /// message to the server or clients over the network.
    /// </summary>
    public static void Send<T>(this T message, NetworkDestination destination) where T : INetMessage, new() => Transmit(message).OnReceived();
    public static void Send<TRequest, TReply>(this TRequest request, NetworkDestination destination)
        where TRequest : INetRequest<TRequest, TReply>, new() where TReply : INetRequestReply<TRequest, TReply>, new() =>
        Transmit(Transmit(request).OnRequestReceived()).OnReplyReceived();
}

public static class NetworkingHelpers
{
    /// <summary>
    /// The call flags are ignored here and only TakeDamage runs. R2API uses them to choose whether
    /// to deal damage and whether to fire the hit events.
    /// </summary>
    public static void DealDamage(DamageInfo damage, HurtBox target, bool callDamage, bool callHitEnemy, bool callHitWorld) => target.healthComponent.TakeDamage(damage);
    public static void ApplyBuff(CharacterBody body, BuffIndex buff, int stacks, float duration)
    {
        for (int i = 0; i < stacks; i++) body.AddTimedBuff(BuffCatalog.GetBuffDef(buff), duration);
    }
}

public interface ISerializableObject { void Serialize(NetworkWriter writer); void Deserialize(NetworkReader reader); }
public interface INetMessage : ISerializableObject { void OnReceived(); }
public interface INetRequest<TRequest, TReply> : ISerializableObject { TReply OnRequestReceived(); }
public interface INetRequestReply<TRequest, TReply> : ISerializableObject { void OnReplyReceived(); }
}

// Stand-in for UnityEngine and its networking: one scene stepped by World.Step.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
public class MonoBehaviour : Behaviour { }
public class ScriptableObject : Object { public static T CreateInstance<T>() where T : ScriptableObject, new() => new T(); }
public class Material : Object { }
public class Renderer : Component { }
public class MeshRenderer : Renderer { }
public class Collider : Component { }
public class SphereCollider : Collider { public float radius = 0.5f; }
/// <summary>
/// The fixed step here is 1/60 s, while Unity's default is 0.02 s.
/// </summary>
public static class Time { public static float fixedDeltaTime = 1 / 60f; }
public enum ParticleSystemStopBehavior { StopEmittingAndClear }

public struct Vector3(float x, float y, float z)
{
    public float x = x, y = y, z = z;
    public static Vector3 zero => default;
    public static Vector3 up => new(0, 1, 0);
    public static Vector3 forward => new(0, 0, 1);
    /// <summary>
    /// A zero vector gives NaN components here, whereas Unity returns the zero vector.
    /// </summary>
    public Vector3 normalized => this * (1 / Distance(this, zero));
    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static Vector3 Cross(Vector3 a, Vector3 b) => new(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    public static float Distance(Vector3 a, Vector3 b) => MathF.Sqrt(Dot(a - b, a - b));
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
    public static Vector3 operator *(Vector3 a, float f) => new(a.x * f, a.y * f, a.z * f);
}

// Kept as the direction it faces, upright.
public struct Quaternion
{
    public Vector3 forward;
    public static Quaternion identity => LookRotation(Vector3.forward, Vector3.up);
    public static Quaternion LookRotation(Vector3 forward, Vector3 up) => new Quaternion { forward = forward.normalized };
}

public struct Ray(Vector3 origin, Vector3 direction)
{
    public Vector3 origin = origin, direction = direction.normalized;
}

public class Object
{
    public string name;
    internal bool destroyed;
    public static implicit operator bool(Object o) => o != null && !o.destroyed;
    /// <summary>
    /// Destruction takes effect at once here, whereas Unity destroys the object at the end of the
    /// current frame.
    /// </summary>
    public static void Destroy(Object o) => o.destroyed = true;

    // Copies the tree; references inside it point at the copies.
    public static GameObject Instantiate(GameObject original)
    {
        var copies = new Dictionary<Object, Object>();
        void Copy(Transform t)
        {
            foreach (Object o in t.gameObject.components.Prepend<Object>(t.gameObject)) copies[o] = (Object)o.MemberwiseClone();
            t.children.ForEach(Copy);
        }
        Copy(original.transform);
        foreach (Object copy in copies.Values)
            for (Type type = copy.GetType(); type != null; type = type.BaseType)
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(copy, Remap(f.GetValue(copy), copies));
        foreach (Object copy in copies.Values)
            if (copy is GameObject g) { g.isPrefab = false; GameObject.all.Add(g); }
            else World.Call(copy, "Awake");
        return (GameObject)copies[original];
    }

    private static object Remap(object value, Dictionary<Object, Object> copies)
    {
        if (value is Object o) return copies.GetValueOrDefault(o, o);
        if (value is not IList list) return value;
        list = value is Array a ? (IList)a.Clone() : (IList)Activator.CreateInstance(value.GetType(), value);
        for (int i = 0; i < list.Count; i++) list[i] = Remap(list[i], copies);
        return list;
    }

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        GameObject copy = Instantiate(original);
        copy.transform.position = position;
        return copy;
    }
}

public class GameObject : Object
{
    internal static List<GameObject> all = new();
    internal List<Component> components = new();
    internal bool isPrefab;
    public int layer;
    public Transform transform;
    public GameObject(string name = null) { this.name = name; all.Add(this); transform = AddComponent<Transform>(); }
    internal bool inScene => transform.root.gameObject is { destroyed: false, isPrefab: false };
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T[] GetComponents<T>() => components.OfType<T>().ToArray();

    public T AddComponent<T>() where T : Component, new()
    {
        T c = new T { gameObject = this };
        components.Add(c);
        World.Call(c, "Awake");
        return c;
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T[] GetComponents<T>() => gameObject.GetComponents<T>();
}

public class Behaviour : Component { public bool enabled = true; }

// Unrotated: position is the parent's plus localPosition, scale the product of local scales.
public class Transform : Component
{
    public Transform parent;
    internal List<Transform> children = new();
    public Vector3 localPosition, localScale = new(1, 1, 1);
    public void SetParent(Transform p) => (parent = p).children.Add(this);
    public Transform root => parent ? parent.root : this;
    public Vector3 position { get => parent ? parent.position + localPosition : localPosition; set => localPosition = parent ? value - parent.position : value; }
    public Vector3 lossyScale => parent ? new(parent.lossyScale.x * localScale.x, parent.lossyScale.y * localScale.y, parent.lossyScale.z * localScale.z) : localScale;
}

public class Animator : Behaviour
{
    public List<string> trueBools = new();
    public string state;
    public void SetBool(string name, bool value) { trueBools.Remove(name); if (value) trueBools.Add(name); }
    /// <summary>
    /// The state switches at once here, whereas Unity blends into it over the transition time.
    /// </summary>
    public void CrossFadeInFixedTime(string stateName, float transitionDuration) => state = stateName;
}

public class ParticleSystem : Component
{
    public bool isPlaying = true;
    public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) => isPlaying = false;
}

public static class Physics
{
    private static IEnumerable<SphereCollider> Colliders(int mask) =>
        GameObject.all.Where(g => g.inScene && (mask >> g.layer & 1) != 0).SelectMany(g => g.GetComponents<SphereCollider>());

    /// <summary>
    /// Only sphere colliders are found here, tested as sphere against sphere, whereas Unity's query
    /// covers every collider shape.
    /// </summary>
    public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
        Colliders(layerMask).Where(c => Vector3.Distance(c.transform.position, position) <= radius + c.radius).ToArray();

    public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask) => Colliders(layerMask).Where(c =>
    {
        Vector3 d = c.transform.position - center, f = orientation.forward, r = Vector3.Cross(Vector3.up, f).normalized;
        float x = Vector3.Dot(d, r), y = Vector3.Dot(d, Vector3.Cross(f, r)), z = Vector3.Dot(d, f);
        return Vector3.Distance(new(x, y, z), new(Math.Clamp(x, -halfExtents.x, halfExtents.x), Math.Clamp(y, -halfExtents.y, halfExtents.y), Math.Clamp(z, -halfExtents.z, halfExtents.z))) <= c.radius;
    }).ToArray();
}

// The engine's loop.
public static class World
{
    public static void Step(int steps)
    {
        for (; steps > 0; steps--)
            foreach (GameObject g in GameObject.all.ToArray())
                foreach (Component c in g.components.ToArray())
                    if (g.inScene && c is Behaviour { enabled: true }) Call(c, "FixedUpdate");
    }

    internal static void Call(object target, string method) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, null);
}
}

namespace UnityEngine.Networking
{
public struct NetworkInstanceId { public uint Value; }

public class NetworkIdentity : MonoBehaviour
{
    internal static Dictionary<uint, GameObject> spawned = new();
    public NetworkInstanceId netId;
    /// <summary>
    /// Authority is always granted here, whereas in Unity it depends on which peer owns the object.
    /// </summary>
    public bool hasAuthority = true;
    /// <summary>
    /// Ids are handed out at Awake, prefabs included, counting up from the number of ids so far.
    /// Unity assigns them when the object is spawned on the network.
    /// </summary>
    private void Awake() => spawned[netId.Value = (uint)spawned.Count + 1] = gameObject;
}

public class NetworkBehaviour : MonoBehaviour
{
    public NetworkInstanceId netId => GetComponent<NetworkIdentity>().netId;
    public bool hasAuthority => GetComponent<NetworkIdentity>().hasAuthority;
}

public class NetworkWriter() : BinaryWriter(new MemoryStream())
{
    public void Write(NetworkInstanceId id) => Write(id.Value);
}

public class NetworkReader(NetworkWriter writer) : BinaryReader(new MemoryStream(((MemoryStream)writer.BaseStream).ToArray()))
{
    public NetworkInstanceId ReadNetworkId() => new NetworkInstanceId { Value = ReadUInt32() };
}
}

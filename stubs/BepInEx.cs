// Stand-in for BepInEx: the plug-in attributes and the base class that the host loads.
namespace BepInEx;

public class BaseUnityPlugin : UnityEngine.MonoBehaviour { }
public class BepInDependency(string dependencyGUID) : Attribute { }
public class BepInPlugin(string GUID, string name, string version) : Attribute { }

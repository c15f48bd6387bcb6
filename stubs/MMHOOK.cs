// Stand-in for MMHOOK's On.* hooks: each hook wraps the one added before it around the original.
namespace On.RoR2
{
public static class CharacterBody
{
    public delegate void orig_RecalculateStats(global::RoR2.CharacterBody self);
    public delegate void hook_RecalculateStats(orig_RecalculateStats orig, global::RoR2.CharacterBody self);
    public static event hook_RecalculateStats RecalculateStats;

    internal static void Run(global::RoR2.CharacterBody self, orig_RecalculateStats orig)
    {
        foreach (hook_RecalculateStats hook in RecalculateStats?.GetInvocationList() ?? [])
        {
            orig_RecalculateStats inner = orig;
            orig = body => hook(inner, body);
        }
        orig(self);
    }
}
}

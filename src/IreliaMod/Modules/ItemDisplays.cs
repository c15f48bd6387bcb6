namespace IreliaMod.Modules
{
    internal static class ItemDisplays
    {
        // No item display rule is defined: nothing to collect.
        internal static void PopulateDisplays() { }
    }
}

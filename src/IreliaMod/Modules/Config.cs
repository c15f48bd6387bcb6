namespace IreliaMod.Modules
{
    internal static class Config
    {
        // The mod reads no setting.
        internal static void ReadConfig() { }
    }
}

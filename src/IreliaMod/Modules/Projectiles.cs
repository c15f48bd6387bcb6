namespace IreliaMod.Modules
{
    internal static class Projectiles
    {
        // No skill fires a projectile.
        internal static void RegisterProjectiles() { }
    }
}

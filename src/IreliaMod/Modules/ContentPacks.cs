/*
 * Gives the game one shared static content pack, filled by the other modules, once Initialize has
 * added this provider to the collection.
 */
using RoR2.ContentManagement;

namespace IreliaMod.Modules
{
    internal class ContentPacks : IContentPackProvider
    {
        internal static ContentPack contentPack = new ContentPack();

        internal void Initialize()
        {
            ContentManager.collectContentPackProviders += add => add(this);
        }

        public ContentPack GenerateContentPack() => contentPack;
    }
}

/*
 * Describes one scene for the info panel: a localized title, a lower-camel tag made from
 * sceneName, one facts identifier and a gallery tag, with no parent, atlas, figures or key values.
 * The title is looked up once and cached, and assigning any value to Title only clears that cache
 * so the next read localizes again.
 */
using UnityEngine;
using Evrerel.SolarWalk;

namespace Evrerel.SolarWalk
{
    public class SceneInfoObject : MonoBehaviour, IInfoObject
    {
        public string sceneName = string.Empty;
        public string objectName = string.Empty;

        private string title;

        public string ObjectTag
        {
            get
            {
                // Only the first character is lowercased, e.g. "Moon" gives "moon"; an empty
                // sceneName makes Substring throw.
                return sceneName.Substring(0, 1).ToLower() + sceneName.Substring(1);
            }
        }

        public string Title
        {
            get
            {
                if (title == null)
                {
                    // The localized name is stored in the cache and returned in one step.
                    return title = Localization.Localize(sceneName + "_object", "name");
                }
                else
                {
                    return title;
                }
            }
            set
            {
                // The assigned value is discarded; setting only forces a fresh lookup.
                title = null;
            }
        }

        public string ParentName
        {
            get
            {
                return string.Empty;
            }
        }

        public bool AtlasAvailability
        {
            get
            {
                return false;
            }
        }

        private string Capitalize(string s)
        {
            return s.Substring(0, 1).ToUpper() + s.Substring(1);
        }

        public string[] GetFactsIdentifiers()
        {
            // Capitalizing ObjectTag gives back sceneName with its first letter upper-cased, e.g.
            // "moon" becomes "Moon".
            return new string[] { Capitalize(ObjectTag) };
        }

        public string GetFiguresKind()
        {
            return string.Empty;
        }

        public string GetValueForKey(string key)
        {
            return null;
        }

        public string GalleryTag
        {
            get
            {
                return Capitalize(objectName);
            }
        }
    }
}

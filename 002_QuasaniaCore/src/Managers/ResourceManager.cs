using System.Windows;

namespace Quasania.Core.Managers
{
    /// <summary>
    /// Localized texts: string resources of the application (its merged language dictionaries),
    /// looked up by key.
    /// </summary>
    public class ResourceManager
    {
        private static ResourceManager _instance;

        public static ResourceManager Instance => _instance ??= new ResourceManager();

        protected ResourceManager()
        {
        }

        public bool Contains(string key)
        {
            return Application.Current?.TryFindResource(key) is string;
        }

        /// <summary>
        /// The text for the key; the key itself when no resource holds it.
        /// </summary>
        public string GetString(string key)
        {
            return Application.Current?.TryFindResource(key) as string ?? key;
        }
    }
}

namespace Localization
{
    /// <summary>
    /// Same shape as StaticData.TryGetText.
    /// </summary>
    public delegate bool ResourcesAccessHandler(string key, out string value);

    /// <summary>
    /// Localized texts by id, looked up through the handler the loaded data sets.
    /// </summary>
    public static class TextResources
    {
        static ResourcesAccessHandler _handler;

        public static void SetResourcesAccessHandler(ResourcesAccessHandler handler)
        {
            _handler = handler;
        }

        /// <summary>
        /// A missing text, or no handler yet, gives the id itself, so the gap shows on screen.
        /// </summary>
        public static string GetString(string id)
        {
            if (string.IsNullOrEmpty(id))
                return string.Empty;

            string value;
            if (_handler != null && _handler(id, out value) && value != null)
                return value;

            return id;
        }
    }
}

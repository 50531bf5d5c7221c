using UnityEngine;

namespace Unity.Extensions
{
    public static class GameObjectExtensions
    {
        /// <summary>
        /// The object's own component of that type, added when it has none.
        /// </summary>
        public static T GetOrCreate<T>(this GameObject gameObject) where T : Component
        {
            T found = gameObject.GetComponent<T>();
            if (found == null)
                found = gameObject.AddComponent<T>();
            return found;
        }
    }
}

using System;
using System.Collections;
using Unity.Components.Events;
using Unity.Components.Logs;
using UnityEngine;

namespace HTTP
{
    /// <summary>
    /// Runs HTTP GETs as coroutines on the object it is added to.
    /// </summary>
    public class HTTPLoader : MonoBehaviour
    {
        public static HTTPLoader Create(GameObject parent)
        {
            return parent.AddComponent<HTTPLoader>();
        }

        /// <summary>
        /// Calls back with the response text and true, or with an empty string and false when the
        /// request failed.
        /// </summary>
        public void Get(string url, Action<string, bool> callback)
        {
            StartCoroutine(LoadRoutine(url, callback));
        }

        IEnumerator LoadRoutine(string url, Action<string, bool> callback)
        {
            Log.Debug("http: GET '{0}'", url);
            var www = new WWW(url);
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                Log.Warning("http: GET '{0}' failed: {1}", url, www.error);
                EventHelper.Invoke(callback, string.Empty, false);
            }
            else
            {
                EventHelper.Invoke(callback, www.text, true);
            }
        }
    }
}

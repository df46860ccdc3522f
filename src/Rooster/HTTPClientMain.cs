using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Rooster
{
    /// <summary>
    /// Sends GET requests to the Rooster server at host and calls back on the frame loop with the answer's
    /// body; json is null when the request failed.
    /// </summary>
    public class HTTPClientMain : SingletonGame<HTTPClientMain> {
        public string host;

        public void GET(string path, HTTPData data, Action<HTTPData> callback) {
            var query = string.Join("&", data.keys.Select((key, i) => key + "=" + Uri.EscapeDataString(data.values[i])));
            StartCoroutine(Get(host + path + "?" + query, callback));
        }

        private IEnumerator Get(string url, Action<HTTPData> callback) {
            var www = new WWW(url);
            yield return www;
            callback(new HTTPData { json = www.error == null ? www.text : null });
        }
    }
}

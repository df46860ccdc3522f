/*
 * Reads a text resource by name and deserializes JSON of any type with Newtonsoft.Json; when the
 * resource is missing, Load gives null and reading .text throws.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace Rooster
{
    public static class JsonUtils {
        /// <summary>
        /// The text of the TextAsset Resources/name.
        /// </summary>
        public static string ParserContentDataToText(string name) {
            return Resources.Load<TextAsset>(name).text;
        }

        public static T ParserDataFromJsonString<T>(string json) {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}

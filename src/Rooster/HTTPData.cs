namespace Rooster
{
    /// <summary>
    /// The fields of a request to the Rooster server, and the json body of its answer.
    /// </summary>
    public class HTTPData {
        public string[] keys, values;
        public string json;

        public static HTTPData CreateData(string[] keys, string[] values) {
            return new HTTPData { keys = keys, values = values };
        }
    }
}

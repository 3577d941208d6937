// Replacement for the Adjust SDK's AdjustUtils: the keys of its session data and reading that data out of maps and JSON.
using System.Collections.Generic;
using Newtonsoft.Json;
using SimpleJSON;

namespace com.adjust.sdk
{
    public static class AdjustUtils
    {
        public const string KeyAdid = "adid";
        public const string KeyMessage = "message";
        public const string KeyTimestamp = "timestamp";
        public const string KeyWillRetry = "willRetry";
        public const string KeyJsonResponse = "jsonResponse";

        // Null for a missing key or an empty value.
        public static string TryGetValue(Dictionary<string, string> dictionary, string key)
        {
            string value;
            if (dictionary.TryGetValue(key, out value) && value != "")
                return value;
            return null;
        }

        // Null unless the key holds a plain, non-empty value.
        public static string GetJsonString(JSONNode node, string key)
        {
            if (node == null) return null;
            var value = node[key] as JSONData;
            if (value == null || value.Value == "") return null;
            return value.Value;
        }

        // Objects become nested dictionaries, everything else its text.
        public static void WriteJsonResponseDictionary(JSONClass jsonObject, Dictionary<string, object> output)
        {
            foreach (KeyValuePair<string, JSONNode> pair in jsonObject)
            {
                var subNode = pair.Value as JSONClass;
                if (subNode == null)
                {
                    output.Add(pair.Key, pair.Value.Value);
                    continue;
                }
                var subDictionary = new Dictionary<string, object>();
                output.Add(pair.Key, subDictionary);
                WriteJsonResponseDictionary(subNode, subDictionary);
            }
        }

        // The dictionary as one line of JSON; empty for null.
        public static string GetJsonResponseCompact(Dictionary<string, object> dictionary)
        {
            return dictionary == null ? "" : JsonConvert.SerializeObject(dictionary, Formatting.None);
        }
    }
}

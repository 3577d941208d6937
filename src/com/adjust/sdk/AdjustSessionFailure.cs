/*
 * Carries the fields of a session-failure callback: ID, message, timestamp, retry flag and the
 * server response. They are filled either from a string-to-string map or from one JSON string.
 * Both constructors copy the scalar fields. When the response parses to a JSON object, they expand
 * it into a nested dictionary through shared utility helpers. GetJsonResponse turns that
 * dictionary back into compact text. The empty constructor leaves everything at defaults for
 * callers that set properties directly.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

namespace com.adjust.sdk
{
    public class AdjustSessionFailure
    {
        public AdjustSessionFailure()
        {

        }

        public AdjustSessionFailure(Dictionary<string, string> sessionFailureDataMap)
        {
            if (sessionFailureDataMap == null)
            {
                return;
            }

            this.Adid = AdjustUtils.TryGetValue(sessionFailureDataMap, AdjustUtils.KeyAdid);
            this.Message = AdjustUtils.TryGetValue(sessionFailureDataMap, AdjustUtils.KeyMessage);
            this.Timestamp = AdjustUtils.TryGetValue(sessionFailureDataMap, AdjustUtils.KeyTimestamp);

            bool willRetryBool;
            // TryParse leaves WillRetry false when the value is missing or not a boolean literal,
            // instead of throwing.
            if (Boolean.TryParse(AdjustUtils.TryGetValue(sessionFailureDataMap, AdjustUtils.KeyWillRetry), out willRetryBool))
            {
                this.WillRetry = willRetryBool;
            }

            string jsonResponseString = AdjustUtils.TryGetValue(sessionFailureDataMap, AdjustUtils.KeyJsonResponse);
            JSONNode jsonResponseNode = JSON.Parse(jsonResponseString);
            // JsonResponse stays null unless the response text parses to a JSON object.
            if (jsonResponseNode != null && jsonResponseNode.AsObject != null)
            {
                this.JsonResponse = new Dictionary<string, object>();
                AdjustUtils.WriteJsonResponseDictionary(jsonResponseNode.AsObject, this.JsonResponse);
            }
        }

        public AdjustSessionFailure(string jsonString) {
            JSONNode jsonFailureNode = JSON.Parse(jsonString);
            if (jsonFailureNode == null)
            {
                return;
            }

            this.Adid = AdjustUtils.GetJsonString(jsonFailureNode, AdjustUtils.KeyAdid);
            this.Message = AdjustUtils.GetJsonString(jsonFailureNode, AdjustUtils.KeyMessage);
            this.Timestamp = AdjustUtils.GetJsonString(jsonFailureNode, AdjustUtils.KeyTimestamp);
            // Convert.ToBoolean accepts True or False in any case and throws FormatException on
            // other text, unlike the TryParse path in the map constructor.
            this.WillRetry = System.Convert.ToBoolean(AdjustUtils.GetJsonString(jsonFailureNode, AdjustUtils.KeyWillRetry));
            
            JSONNode jsonResponseNode = jsonFailureNode[AdjustUtils.KeyJsonResponse];
            if (jsonResponseNode == null)
            {
                return;
            }
            if (jsonResponseNode.AsObject == null)
            {
                return;
            }
            this.JsonResponse = new Dictionary<string, object>();
            AdjustUtils.WriteJsonResponseDictionary(jsonResponseNode.AsObject, this.JsonResponse);
        }

        public string Adid { get; set; }
        public string Message { get; set; }
        public string Timestamp { get; set; }
        public bool WillRetry { get; set; }
        public Dictionary<string, object> JsonResponse { get; set; }

        /// <summary>
        /// Replaces any existing JsonResponse with a fresh dictionary built from the given text.
        /// Nothing changes when parsing yields null.
        /// </summary>
        public void BuildJsonResponseFromString(string jsonResponseString)
        {
            JSONNode jsonResponseNode = JSON.Parse(jsonResponseString);
            if (jsonResponseNode == null)
            {
                return;
            }
            this.JsonResponse = new Dictionary<string, object>();
            AdjustUtils.WriteJsonResponseDictionary(jsonResponseNode.AsObject, this.JsonResponse);
        }

        public string GetJsonResponse()
        {
            return AdjustUtils.GetJsonResponseCompact(JsonResponse);
        }
    }
}

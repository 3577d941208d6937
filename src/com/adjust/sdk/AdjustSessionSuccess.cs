/*
 * Carries a successful session's ID, message, timestamp and server response, filled from a string
 * map or a JSON string. It mirrors the failure type without a retry flag. The response is kept as
 * a nested dictionary, built only when the text is a JSON object. GetJsonResponse serializes it
 * back to compact text.
 */
using System.Collections.Generic;
using SimpleJSON;

namespace com.adjust.sdk
{
    public class AdjustSessionSuccess
    {
        public AdjustSessionSuccess()
        {

        }

        public AdjustSessionSuccess(Dictionary<string, string> sessionSuccessDataMap)
        {
            // A null map returns early and leaves every property null.
            if (sessionSuccessDataMap == null)
            {
                return;
            }

            this.Adid = AdjustUtils.TryGetValue(sessionSuccessDataMap, AdjustUtils.KeyAdid);
            this.Message = AdjustUtils.TryGetValue(sessionSuccessDataMap, AdjustUtils.KeyMessage);
            this.Timestamp = AdjustUtils.TryGetValue(sessionSuccessDataMap, AdjustUtils.KeyTimestamp);

            string jsonResponseString = AdjustUtils.TryGetValue(sessionSuccessDataMap, AdjustUtils.KeyJsonResponse);
            JSONNode jsonResponseNode = JSON.Parse(jsonResponseString);
            if (jsonResponseNode != null && jsonResponseNode.AsObject != null)
            {
                this.JsonResponse = new Dictionary<string, object>();
                AdjustUtils.WriteJsonResponseDictionary(jsonResponseNode.AsObject, this.JsonResponse);
            }
        }

        public AdjustSessionSuccess(string jsonString) {
            JSONNode jsonSuccessNode = JSON.Parse(jsonString);
            if (jsonSuccessNode == null)
            {
                return;
            }
            this.Adid = AdjustUtils.GetJsonString(jsonSuccessNode, AdjustUtils.KeyAdid);
            this.Message = AdjustUtils.GetJsonString(jsonSuccessNode, AdjustUtils.KeyMessage);
            this.Timestamp = AdjustUtils.GetJsonString(jsonSuccessNode, AdjustUtils.KeyTimestamp);

            // When the response entry is null or not an object, JsonResponse stays null while the
            // scalar fields already set are kept.
            JSONNode jsonResponseNode = jsonSuccessNode[AdjustUtils.KeyJsonResponse];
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
        public Dictionary<string, object> JsonResponse { get; set; }

        /// <summary>
        /// Overwrites JsonResponse with a new dictionary on each call. A null parse result keeps
        /// the previous value.
        /// </summary>
        public void BuildJsonResponseFromString(string jsonResponseString) {
            JSONNode jsonResponseNode = JSON.Parse(jsonResponseString);
            if (jsonResponseNode == null) {
                return;
            }
            this.JsonResponse = new Dictionary<string, object>();
            AdjustUtils.WriteJsonResponseDictionary(jsonResponseNode.AsObject, this.JsonResponse);
        }

        /// <summary>
        /// Serializes the stored dictionary back to compact JSON text through the shared helper.
        /// </summary>
        public string GetJsonResponse() {
            return AdjustUtils.GetJsonResponseCompact(JsonResponse);
        }
    }
}

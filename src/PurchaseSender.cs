/*
 * Marked with the Recovery attribute; holds two cached static strings and an empty completion
 * callback.
 */
using Newtonsoft.Json;
using System.Security.Cryptography;

using Newtonsoft.Json.Linq;

[Recovery]
public class PurchaseSender {
 
    private static string CachedToken;

    private static string CachedID;

    private static void OnComplete(HttpPostResponseData data){}
}

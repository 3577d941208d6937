/*
 * Turns an object of type T into UTF-8 JSON bytes and back with Newtonsoft.Json. Because
 * IgnoreSerializableAttribute is false, types marked [Serializable] are written by their fields,
 * private ones included, not by their public members.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

[Serializable]
public class AutoPhotonSerialization<T>
{
    private static readonly JsonSerializerSettings SerializerSettings = new JsonSerializerSettings
    {
        ContractResolver = new DefaultContractResolver { IgnoreSerializableAttribute = false }
    };

    public static byte[] PhotonSerialize(object o)
    {
        // The cast throws InvalidCastException when o is not a T.
        T serializableObject = (T)o;
        string json = JsonConvert.SerializeObject(serializableObject, SerializerSettings);
        byte[] result = Encoding.UTF8.GetBytes(json);
        return result;
    }

    public static object DeserializePhoton(byte[] serialiazedBytes)
    {
        string json = Encoding.UTF8.GetString(serialiazedBytes);
        T result = JsonConvert.DeserializeObject<T>(json, SerializerSettings);
        return result;
    }
}

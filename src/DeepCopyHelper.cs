/*
 * Deep-copies an object by serializing it with BinaryFormatter into memory and reading it back, so
 * the whole object graph must be serializable.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

class DeepCopyHelper
{
    public static T DeepClone<T>(T obj)
    {
        using (var ms = new MemoryStream())
        {
            var formatter = new BinaryFormatter();
            formatter.Serialize(ms, obj);
            // Rewinds the stream so that Deserialize reads the written bytes from the start.
            ms.Position = 0;

            return (T)formatter.Deserialize(ms);
        }
    }
}

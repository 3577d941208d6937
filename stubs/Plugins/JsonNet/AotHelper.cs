// Replacement for Json.NET-for-Unity's AotHelper (Newtonsoft.Json.Utilities), which the NuGet Json.NET lacks: makes sure the generic collection types of T exist for the deserializer.
using System.Collections.Generic;

namespace Newtonsoft.Json.Utilities
{
    public static class AotHelper
    {
        public static void EnsureList<T>()
        {
            new List<T>();
            new HashSet<T>();
        }
    }
}

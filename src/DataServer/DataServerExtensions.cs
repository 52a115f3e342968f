using System.Collections.Generic;

namespace DataServer
{
    /// <summary>
    /// Wraps values in the {"list":...} and {"obj":...} forms that Tools.DeserializeList and
    /// Tools.DeserializeObject read back.
    /// </summary>
    public static class DataServerExtensions
    {
        public static string SerializeList<T>(this List<T> list)
        {
            return Tools.SerializeList(list);
        }

        public static string SerializeObject<T>(this T obj) where T : new()
        {
            return Tools.SerializeObject(obj);
        }
    }
}

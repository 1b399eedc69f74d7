using System.Collections.Generic;
using System.Linq;

namespace FireFormInterfaces
{
    public static class SplitItemsByFormtype
    {
        /// <summary>
        /// Splits the list into consecutive chunks of at most chunkSize items, in order.
        /// </summary>
        public static List<List<T>> ChunkBy<T>(List<T> source, int chunkSize)
        {
            return source.Chunk(chunkSize).Select(chunk => chunk.ToList()).ToList();
        }
    }
}

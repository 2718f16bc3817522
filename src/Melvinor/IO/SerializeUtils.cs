using System.IO;
using System.IO.Compression;
using System.Xml.Serialization;

namespace Melvinor.IO
{
    /// <summary>
    /// Objects stored as gzipped XML (devices.xml.gz, discovery.cache.xml.gz).
    /// </summary>
    public static class SerializeUtils
    {
        public static void Serialize<T>(Stream s, T o)
        {
            using (GZipStream gz = new GZipStream(s, CompressionMode.Compress, true))
                new XmlSerializer(typeof(T)).Serialize(gz, o);
        }

        /// <summary>The object stored in the file; default (null) when there is none or it can't be read.</summary>
        public static T DeserializeFromFile<T>(string fn)
        {
            try
            {
                using (FileStream fs = File.OpenRead(fn))
                using (GZipStream gz = new GZipStream(fs, CompressionMode.Decompress))
                    return (T)new XmlSerializer(typeof(T)).Deserialize(gz);
            }
            catch (System.Exception)
            {
                return default(T);
            }
        }
    }
}

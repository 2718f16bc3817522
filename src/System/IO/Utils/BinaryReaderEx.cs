using System.Text;

namespace System.IO.Utils
{
    /// <summary>
    /// BinaryReader that knows RIFF chunk ids
    /// </summary>
    public class BinaryReaderEx : BinaryReader
    {
        public BinaryReaderEx(Stream s)
            : base(s)
        {
        }

        /// <summary>
        /// reads a 4 character chunk id ("RIFF", "fmt ", ...)
        /// </summary>
        public string ReadChunk()
        {
            return Encoding.ASCII.GetString(ReadBytes(4));
        }

        /// <summary>
        /// reads count bytes (fewer where the stream ends first); a negative count reads to the end
        /// </summary>
        public byte[] ReadBytesAuto(int count)
        {
            if (count < 0)
                count = (int)(BaseStream.Length - BaseStream.Position);
            return ReadBytes(count);
        }
    }

    /// <summary>
    /// BinaryWriter that knows RIFF chunk ids
    /// </summary>
    public class BinaryWriterEx : BinaryWriter
    {
        public BinaryWriterEx(Stream s)
            : base(s)
        {
        }

        /// <summary>
        /// writes a 4 character chunk id ("RIFF", "fmt ", ...)
        /// </summary>
        public void WriteChunk(string chunk)
        {
            Write(Encoding.ASCII.GetBytes(chunk), 0, 4);
        }
    }
}

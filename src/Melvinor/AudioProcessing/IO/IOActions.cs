using System;

namespace Melvinor.AudioProcessing.IO
{
    /// <summary>
    /// entry and exit points of an ActionChain: memory buffers and files
    /// </summary>
    public abstract class IOActions : Core.Actions
    {
        protected IOActions()
        {
        }

        /// <summary>
        /// first action of a chain: hands on the buffer it was made with
        /// </summary>
        public class MemorySource : Core.ArrayDataAction<byte>
        {
            public MemorySource(byte[] data)
            {
                this.data = data;
            }
        }

        /// <summary>
        /// last action of a chain: keeps what the chain produced
        /// </summary>
        public class MemoryDest : Core.ArrayDataAction<byte>
        {
            public new byte[] Data
            {
                get { return data; }
            }
        }

        /// <summary>
        /// reads the file named by its input (or by its constructor when first in a chain)
        /// </summary>
        public class FileSource : Core.ConvertAction<string, byte[]>
        {
            private string path;

            public FileSource()
            {
            }

            public FileSource(string path)
            {
                this.path = path;
            }

            public override object Data
            {
                get { return System.IO.File.ReadAllBytes(path); }
                set { path = (string)value; }
            }
        }
    }
}

namespace System.IO.Utils
{
    public static class StreamUtil
    {
        /// <summary>
        /// the whole content of a seekable stream, from its start, wherever it stands now
        /// </summary>
        public static byte[] ReadAllBytes(Stream s)
        {
            s.Position = 0;
            using (var ms = new MemoryStream())
            {
                s.CopyTo(ms);
                return ms.ToArray();
            }
        }
    }
}

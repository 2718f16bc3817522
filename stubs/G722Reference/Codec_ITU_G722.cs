// Stands in for Reference.Codec_ITU_G722, the in-process ITU-T G.722 reference codec (64 kbit/s, 16 kHz mono),
// handed on to NAudio's G722Codec. One G.722 byte codes two 16-bit samples.
using System;
using System.IO;
using NAudio.Codecs;

namespace Reference
{
    public class Codec_ITU_G722
    {
        /// <summary>
        /// reads 16-bit PCM samples to the end of input, writes the G.722 bytes
        /// </summary>
        public void encodeStream(Stream input, Stream output)
        {
            byte[] pcm = ReadToEnd(input);
            var samples = new short[pcm.Length / 2];
            Buffer.BlockCopy(pcm, 0, samples, 0, samples.Length * 2);
            var codes = new byte[samples.Length / 2 + 1];
            int n = new G722Codec().Encode(new G722CodecState(64000, G722Flags.None), codes, samples, samples.Length);
            output.Write(codes, 0, n);
        }

        /// <summary>
        /// reads G.722 bytes to the end of input, writes the 16-bit PCM samples
        /// </summary>
        public void decodeStream(Stream input, Stream output)
        {
            byte[] codes = ReadToEnd(input);
            var samples = new short[codes.Length * 2];
            int n = new G722Codec().Decode(new G722CodecState(64000, G722Flags.None), samples, codes, codes.Length);
            var pcm = new byte[n * 2];
            Buffer.BlockCopy(samples, 0, pcm, 0, pcm.Length);
            output.Write(pcm, 0, pcm.Length);
        }

        private static byte[] ReadToEnd(Stream s)
        {
            using (var ms = new MemoryStream())
            {
                s.CopyTo(ms);
                return ms.ToArray();
            }
        }
    }
}

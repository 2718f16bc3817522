/*
 * Conversion actions between sample representations. DataCast reinterprets a byte array as 16-bit
 * little-endian samples and back, and ConvertSampleType maps 16-bit samples to doubles and back
 * through AudioMath.Convert. Both keep whatever is assigned to Data and convert it again on each
 * read; any type pair other than the handled ones yields null.
 */
using DSP = Melvinor.AudioProcessing.DSP;

namespace Melvinor.AudioProcessing.Convert
{
    public abstract class ConvertActions : Core.Actions
    {
        public class DataCast<A, B> : Core.ConvertAction<A, B>
        {
            private object data;

            public override object Data
            {
                get 
                {
                    if (typeof(A) == typeof(byte[]) && typeof(B) == typeof(short[])) {
                        byte[] s = (byte[])data;
                        short[] d = new short[s.Length >> 1];
                        for (int i = 0; i < s.Length; i+=2) {
                            // Little-endian pairing: bytes {0x34, 0x12} give the sample 0x1234.
                            d[i>>1] = (short)(s[i] | (s[i + 1] << 8));
                        }
                        return d;
                    }
                    if (typeof(B) == typeof(byte[]) && typeof(A) == typeof(short[]))
                    {
                        short[] s = (short[])data;
                        byte[] d = new byte[s.Length << 1];
                        for (int i = 0; i < s.Length; i++)
                        {
                            // Low byte first: 0x1234 becomes {0x34, 0x12}.
                            d[i<<1] = (byte)(s[i] & 0xff);
                            d[(i<<1) + 1] = (byte)((s[i] >> 8) & 0xff);
                        }
                        return d;
                    }
                    return null;
                }

                set
                {
                    this.data = value;
                }
            }
        }
        /// <summary>
        /// DataCastByteToShort and DataCastShortToByte fix the DataCast type arguments for the two
        /// directions that its getter handles.
        /// </summary>
        public class DataCastByteToShort : DataCast<byte[], short[]>
        {

        }
        public class DataCastShortToByte : DataCast<short[], byte[]>
        {

        }

        public class ConvertSampleType<A, B> : Core.ConvertAction<A[], B[]>
        {
            private object data;

            public override object Data
            {
                get 
                {
                    if (typeof(A) == typeof(double) && typeof(B) == typeof(short)) {
                        double[] s = (double[])data;
                        short[] d = new short[s.Length];
                        for (int i = 0; i < s.Length; i++)
                        {
                            // Each value is multiplied by 32767 and truncated, so 1.0 becomes
                            // 32767 and 0.5 becomes 16383.
                            d[i] = DSP.AudioMath.Convert(s[i]);
                        }
                        return d;
                    }
                    if (typeof(B) == typeof(double) && typeof(A) == typeof(short))
                    {
                        short[] s = (short[])data;
                        double[] d = new double[s.Length];
                        for (int i = 0; i < s.Length; i++)
                        {
                            d[i] = DSP.AudioMath.Convert(s[i]);

                        }
                        return d;
                    }
                    return null;
                }

                set
                {
                    this.data = value;
                }
            }
        }
    }
}

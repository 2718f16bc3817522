/*
 * Provides G.722 encode and decode actions over byte arrays, either in process through
 * Reference.Codec_ITU_G722 or by running an external converter executable on temporary files. Each
 * action stores its input through the base Data setter and repeats the whole conversion on every
 * Data read. The external variants write the input to a temp file, call ExternalCodec.Run, and
 * read the result back. They wrap any failure in a CoreException.
 */
using System;

using W32 = Interop.WinAPI;

namespace Melvinor.AudioProcessing.Codecs
{
    public abstract class CodecActions : Core.Actions
    {
        public class G722
        {
            /// <summary>
            /// Constructor order is frequency, bits per sample, then channels, so these are 16 kHz
            /// and 32 kHz, 16-bit, mono.
            /// </summary>
            public static Core.WaveFormDesc Format16 = new Core.WaveFormDesc(16000, 16, 1);
            public static Core.WaveFormDesc Format32 = new Core.WaveFormDesc(32000, 16, 1);

            public class Encoder : Core.ArrayDataAction<Byte>
            {
                /// <summary>
                /// Each read encodes the stored bytes from scratch through in-memory streams and
                /// returns the encoded bytes; set only hands the value to the base class.
                /// </summary>
                public override Object Data
                {
                    get
                    {
                        using (var mstr = new System.IO.MemoryStream(data))
                        using (var mstw = new System.IO.MemoryStream())
                        {
                            var q = new Reference.Codec_ITU_G722();
                            q.encodeStream(mstr, mstw);
                            return System.IO.Utils.StreamUtil.ReadAllBytes(mstw);
                        }
                    }
                    set { base.Data = value; }
                }
            }
            public class Decoder : Core.ArrayDataAction<Byte>
            {
                /// <summary>
                /// Mirror of Encoder that runs decodeStream over the stored bytes on each read.
                /// </summary>
                public override Object Data
                {
                    get
                    {
                        using (var mstw = new System.IO.MemoryStream())
                        using (var mstr = new System.IO.MemoryStream(data))
                        {
                            var q = new Reference.Codec_ITU_G722();
                            q.decodeStream(mstr, mstw);
                            return System.IO.Utils.StreamUtil.ReadAllBytes(mstw);
                        }
                    }
                    set { base.Data = value; }
                }
            }

            public class ExternalCodec
            {
                /// <summary>
                /// The converter executable is expected in the same directory as the assembly that
                /// contains this class.
                /// </summary>
                public static String EXECUTABLE_PATH_G722_CONVERTER = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "g722demo.exe");

                public abstract class Commands
                {
                    public static String Encode = "-enc";
                    public static String Decode = "-dec";
                    
                    // no need to instantiate
                    protected Commands() { }
                }

                /// <summary>
                /// Runs the converter synchronously. Only the bare file names are passed and the
                /// working directory is the temp path, so both files must be in that directory for
                /// the tool to find them.
                /// </summary>
                public static void Run(string fnInput, string fnOutput, string cmd)
                {
                    var startInfo = new System.Diagnostics.ProcessStartInfo();
                    startInfo.Arguments = "-q " + cmd + " " + "\"" + System.IO.Path.GetFileName(fnInput) + "\" \"" + System.IO.Path.GetFileName(fnOutput) + "\"";
                    startInfo.WorkingDirectory = System.IO.Path.GetTempPath();
                    startInfo.UseShellExecute = false;
                    startInfo.CreateNoWindow = true;
                    startInfo.ErrorDialog = false;
                    startInfo.FileName = EXECUTABLE_PATH_G722_CONVERTER;
                    startInfo.RedirectStandardError = true;
                    startInfo.RedirectStandardOutput = true;

                    var process = System.Diagnostics.Process.Start(startInfo);
                    // Both redirected streams are read to the end before WaitForExit so the tool
                    // cannot stall on a full pipe; the text itself is discarded.
                    process.StandardOutput.ReadToEnd();
                    process.StandardError.ReadToEnd();
                    process.WaitForExit();
                }
            }

            public class ExternalEncoder : Core.ArrayDataAction<Byte>
            {
                public override Object Data
                {
                    get 
                    {
                        try {
                            string m = Core.ActionProcessor.Hitman.CreateVictim("raw");

                            string fn = Core.ActionProcessor.Hitman.CreateVictim("722");

                            System.IO.File.WriteAllBytes(m, data);
                            // The tool reads the raw file m and writes the encoded file fn, and
                            // both files come from CreateVictim.
                            ExternalCodec.Run(m, fn, ExternalCodec.Commands.Encode);
                            var br = new System.IO.BinaryReader(new System.IO.FileStream(fn, System.IO.FileMode.Open));
                            // source is 16-bit per sample. lets cut 8-bit off
                            var cnt = (int)(br.BaseStream.Length >> 1);
                            // Keeps the first byte of every two-byte word. An 8-byte output file
                            // gives cnt 4 and keeps bytes 0, 2, 4 and 6; an odd trailing byte is
                            // dropped by the shift.
                            var sс = new Byte[cnt];
                            for (int i=0; i<cnt; i++) {
                                var v = br.ReadByte();
                                br.ReadByte();
                                sс[i] = v;
                            }
                            br.Close();
                        
                            return sс;
                        } catch (System.ComponentModel.Win32Exception ex) {
                            // A Win32Exception with this error code is reported as BrokenBinaries.
                            // Other Win32 errors and any other exception become InternalError, and
                            // each keeps the original exception as its inner exception.
                            if (ex.ErrorCode == -2147467259) {
                                throw Core.CoreException.BrokenBinaries.MakeNewWithInner(ex);
                            }
                            throw Core.CoreException.InternalError.MakeNewWithInner(ex);
                        } catch (Exception ex) {
                            throw Core.CoreException.InternalError.MakeNewWithInner(ex);
                        }
                    }
                    set { base.Data = value; }
                }
            }

            public class ExternalDecoder : Core.ArrayDataAction<Byte>
            {
                public override Object Data
                {
                    get
                    {
                        try {
                            string fnI = Core.ActionProcessor.Hitman.CreateVictim("722");
                            string fnO = Core.ActionProcessor.Hitman.CreateVictim("raw");

                            // Reverses the encoder's packing: each input byte is written followed
                            // by a zero byte, so {0x12, 0x34} becomes 12 00 34 00 before the tool
                            // decodes it; the decoded file is returned whole.
                            var source = data;
                            byte addzero = 0;

                            // FileMode.Truncate opens only a file that already exists and empties
                            // it, so this relies on the path returned by CreateVictim already
                            // existing.
                            using (var fs = new System.IO.FileStream(fnI, System.IO.FileMode.Truncate))
                            using (var bw = new System.IO.BinaryWriter(fs))
                                for (int i=0; i<data.Length; i++) {
                                    bw.Write(source[i]);
                                    bw.Write(addzero);
                                }

                            ExternalCodec.Run(fnI, fnO, ExternalCodec.Commands.Decode);

                            return System.IO.File.ReadAllBytes(fnO);
                        } catch (System.ComponentModel.Win32Exception ex) {
                            if (ex.ErrorCode == -2147467259) {
                                throw Core.CoreException.BrokenBinaries.MakeNewWithInner(ex);
                            }
                            throw Core.CoreException.InternalError.MakeNewWithInner(ex);
                        } catch (Exception ex) {
                            throw Core.CoreException.InternalError.MakeNewWithInner(ex);
                        }
                    }
                    set { base.Data = value; }
                }
            }
        }
    }
}

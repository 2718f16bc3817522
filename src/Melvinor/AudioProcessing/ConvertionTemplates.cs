using static Melvinor.AudioProcessing.Codecs.CodecActions;
using Melvinor.AudioProcessing.Core;
using Melvinor.AudioProcessing.DSP;
using static Melvinor.AudioProcessing.FileFormats.FileFormatActions;
using static Melvinor.AudioProcessing.FileFormats.FileFormatActions.DirectShow;
using static Melvinor.AudioProcessing.IO.IOActions;

namespace Melvinor.AudioProcessing
{
    /// <summary>
    /// Contains stuff.
    /// </summary>
    public static class ConvertionTemplates
    {
        /// <summary>
        /// Wraps G722 raw data into G722 with GRT1 file
        /// </summary>
        /// <param name="input">Input file data as an array of bytes</param>
        /// <param name="fn">Output file name</param>
        /// <returns></returns>
        public static byte[] Wrap722WithGRT1(byte[] input, string fn)
        {
            // MemoryDest must come last. Its Data is read after Run and cast to byte[].
            MemoryDest dest = new MemoryDest();

            // List order is processing order: source, then GRT1 wrapper, then collector.
            var Chain = new ActionChain
                            {
                                new MemorySource(input),
                                new GRT1.Wrap(fn),
                                dest
                            };

            ActionProcessor.Run(Chain);

            return (byte[]) dest.Data;
        }

        /// <summary>
        /// Unwraps G722 Raw Data from the G722 with GRT1 file
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static byte[] Unwrap722fromGRT1(string fileName)
        {
            MemoryDest dest = new MemoryDest();

            // Reads the file, strips the GRT1 wrapper, and collects what remains.
            ActionChain chain = new ActionChain
                            {
                                new FileSource(fileName),
                                new GRT1.Unwrap(),
                                dest
                            };

            ActionProcessor.Run(chain);

            return (byte[]) dest.Data;
        }

        /// <summary>
        /// Wraps G722 with GRT2 file
        /// </summary>
        /// <param name="input"></param>
        /// <param name="fn"></param>
        /// <returns></returns>
        public static byte[] Wrap733WithGRT2(byte[] input, string fn)
        {
            MemoryDest dest = new MemoryDest();

            // Same chain as Wrap722WithGRT1 but with the GRT2 wrapper.
            var Chain = new ActionChain
                            {
                                new MemorySource(input),
                                new GRT2.Wrap(fn),
                                dest
                            };

            ActionProcessor.Run(Chain);

            return (byte[]) dest.Data;
        }

        /// <summary>
        /// Unwraps G722 Raw Data from the G722 with GRT2 file
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static byte[] Unwrap733fromGRT2(string fileName)
        {
            MemoryDest dest = new MemoryDest();

            // Same chain as Unwrap722fromGRT1 but with the GRT2 unwrapper.
            ActionChain chain = new ActionChain
                            {
                                new FileSource(fileName),
                                new GRT2.Unwrap(),
                                dest
                            };

            ActionProcessor.Run(chain);

            return (byte[]) dest.Data;
        }

        /// <summary>
        /// Checks whether file is in GRT1 format
        /// </summary>
        /// <param name="path">Full path to file</param>
        /// <returns></returns>
        public static bool IsGRT1(string path)
        {
            var chain = new ActionChain();
            MemoryDest destination = new MemoryDest();
            // There is no destination. The chain exists only so that GRT1.Check can throw.
            chain.AddRange(new IAction[]
                                    {
                                        new FileSource(path),
                                        new GRT1.Check(),
                                    });

            // Any exception counts as "not GRT1", including a missing or unreadable file.
            try
            {
                ActionProcessor.Run(chain);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Checks whether file is in GRT2 format
        /// </summary>
        /// <param name="path">Full path to file</param>
        /// <returns></returns>
        public static bool IsGRT2(string path)
        {
            var chain = new ActionChain();
            MemoryDest destination = new MemoryDest();
            // Same test as IsGRT1 with the GRT2 check. A read error also yields false.
            chain.AddRange(new IAction[]
                                    {
                                        new FileSource(path),
                                        new GRT2.Check(),
                                    });

            try
            {
                ActionProcessor.Run(chain);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Get 722 from file, using DirectShow
        /// </summary>
        /// <param name="path">Full path to file</param>
        /// <returns></returns>
        public static byte[] Get722FromAudioFile(string path)
        {

            MemoryDest destination = new MemoryDest();
            var chain = new ActionChain();
            // Uses the external tool, not the in-process Encoder, so it fails with BrokenBinaries
            // or InternalError if the tool cannot run.
            var encoder = new G722.ExternalEncoder();
            // Order matters: the FileSource without a path follows the on-disk conversion. The
            // samples are brought to Format16 (16 kHz, 16-bit mono) before the encoder sees them.
            chain.AddRange(new IAction[]
                       {
                           new ConvertToWavFileOnDisk(path),
                           new FileSource(),
                           new WAV.UnwrapSmart(G722.Format16,1d,0d,-1,-1,0,0),
                           encoder,
                           new HS_722.Wrap(),
                           destination,
                       });

            ActionProcessor.Run(chain);
            return (byte[]) destination.Data;
        }


        /// <summary>
        /// Get 733 from file, using DirectShow
        /// </summary>
        /// <param name="path">Full path to file</param>
        /// <returns></returns>
        public static byte[] Get733FromAudioFile(string path)
        {

            MemoryDest destination = new MemoryDest();
            var chain = new ActionChain();
            var encoder = new G722.ExternalEncoder();
            // Same as Get722FromAudioFile except that audio is brought to Format32 (32 kHz) before
            // encoding. Decode this output with GetWavFrom733 so the header rate matches.
            chain.AddRange(new IAction[]
                       {
                           new ConvertToWavFileOnDisk(path),
                           new FileSource(),
                           new WAV.UnwrapSmart(G722.Format32,1d,0d,-1,-1,0,0),
                           encoder,
                           new HS_722.Wrap(),
                           destination,
                       });

            ActionProcessor.Run(chain);
            return (byte[]) destination.Data;
        }

        /// <summary>
        /// Get raw pcm samples as array of shorts
        /// </summary>
        /// <param name="path">Full file path</param>
        /// <returns></returns>
        public static byte[] GetRawFromAudioFile(string path)
        {
            MemoryDest destination = new MemoryDest();
            var chain = new ActionChain();

            // The result is bare Format32 sample bytes (32 kHz, 16-bit mono) with no container,
            // whatever the source rate.
            chain.AddRange(new IAction[]
                           {
                               new ConvertToWavFileOnDisk(path),
                               new FileSource(),
                               new WAV.UnwrapSmart(G722.Format32,1d,0d,-1,-1,0,0),
                               destination,
                           });

            ActionProcessor.Run(chain);
            return (byte[])destination.Data;
        }

        /// <summary>
        /// Get WAV file data as arrai of bytes from file. For waves uses legacy reader
        /// </summary>
        /// <param name="path">File Path</param>
        /// <returns></returns>
        public static byte[] GetWavFromAudioFile(string path)
        {
            MemoryDest destination = new MemoryDest();
            var chain = new ActionChain();
            // There is no unwrap or resampling step. Whatever the conversion wrote is returned.
            chain.AddRange(new IAction[]
                           {
                               new ConvertToWavFileOnDisk(path),
                               new FileSource(),
                               destination,
                           });

            ActionProcessor.Run(chain);
            return (byte[]) destination.Data;
        }

        /// <summary>
        /// Get wav from 722 sample
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte[] GetWavFrom722(byte[] data)
        {

            MemoryDest destination = new MemoryDest();
            var chain = new ActionChain();
            var decoder = new G722.ExternalDecoder();

            // The decoded data is labelled with Format16, so pass only data encoded at 16 kHz
            // here. 32 kHz data goes to GetWavFrom733.
            chain.AddRange(new IAction[]
                       {
                           new MemorySource(data),
                           new HS_722.Unwrap(),
                           decoder,
                           new WAV.Wrap(G722.Format16),
                           destination,
                       });

            ActionProcessor.Run(chain);
            return (byte[]) destination.Data;
        }

        /// <summary>
        /// Get wav from 733 samle
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte[] GetWavFrom733(byte[] data)
        {

            MemoryDest destination = new MemoryDest();
            var chain = new ActionChain();
            var decoder = new G722.ExternalDecoder();

            // Same decoder as GetWavFrom722. Only the header format differs (Format32), and it
            // must match the rate used when encoding.
            chain.AddRange(new IAction[]
                       {
                           new MemorySource(data),
                           new HS_722.Unwrap(),
                           decoder,
                           new WAV.Wrap(G722.Format32),
                           destination,
                       });

            ActionProcessor.Run(chain);
            return (byte[]) destination.Data;
        }

        /// <summary>
        /// Gets MIDI binary from file
        /// </summary>
        /// <param name="path">Full file path</param>
        /// <returns></returns>
        public static byte[] GetMidiFromFile(string path)
        {
            var chain = new ActionChain();

            MemoryDest destination = new MemoryDest();
            // MIDI.Check sits before the destination, so a non-MIDI file throws from Run instead
            // of returning bytes.
            chain.AddRange(new IAction[]
                           {
                               new FileSource(path),
                               new MIDI.Check(),
                               destination,
                           });

            ActionProcessor.Run(chain);
            return (byte[])destination.Data;
        }

        /// <summary>
        /// Checks whether file is in MIDI format
        /// </summary>
        /// <param name="path">Full path to file</param>
        /// <returns></returns>
        public static bool IsMidi(string path)
        {
            var chain = new ActionChain();
            MemoryDest destination = new MemoryDest();
            chain.AddRange(new IAction[]
                                    {
                                        new FileSource(path),
                                        new MIDI.Check(),
                                    });

            // Any exception, including a read error, returns false.
            try
            {
                ActionProcessor.Run(chain);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Gets MIDI - Phillips syle binary from file
        /// </summary>
        /// <param name="path">Full file path</param>
        /// <returns></returns>
        public static byte[] GetPhMidiFromFile(string path)
        {
            var chain = new ActionChain();

            MemoryDest destination = new MemoryDest();
            // The conversion runs only after the check has passed.
            chain.AddRange(new IAction[]
                                    {
                                        new FileSource(path),
                                        new MIDI.Check(),
                                        new MIDI.ConvertForPhillips(),
                                        destination,
                                    });

            ActionProcessor.Run(chain);
            return (byte[])destination.Data;
        }


    }
}

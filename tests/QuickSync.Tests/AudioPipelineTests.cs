/*
 * Drives the audio conversion templates end to end on temp files. A stereo 44.1 kHz tone WAV goes
 * to G.722 and back, a random ringtone goes into a GRT1 container and out, and a small MIDI file
 * is checked and sent through the converter. Each test writes its input under a fresh GUID name
 * and deletes it in finally.
 */
using System;
using System.IO;
using Melvinor.AudioProcessing;
using Melvinor.AudioProcessing.Core;
using Melvinor.AudioProcessing.FileFormats;
using Xunit;
using static Melvinor.AudioProcessing.FileFormats.FileFormatActions;
using static Melvinor.AudioProcessing.IO.IOActions;

namespace QuickSync.Tests
{
    public class AudioPipelineTests
    {
        /// <summary>a WAV file of a 440 Hz tone, made by the pipeline's own WAV writer</summary>
        internal static string MakeToneWav(double seconds, int rate, int channels)
        {
            // Truncates: 1.499 s at 44100 Hz gives 66105.9, so 66105 frames.
            int frames = (int)(seconds * rate);
            var pcm = new byte[frames * channels * 2];
            for (int i = 0; i < frames; i++)
            {
                short v = (short)(12000 * Math.Sin(2 * Math.PI * 440 * i / rate));
                for (int c = 0; c < channels; c++)
                {
                    // Little-endian 16-bit, channels interleaved, every channel the same sample:
                    // frame 3, channel 1 of 2 lands at bytes (3*2+1)*2 = 14 and 15.
                    pcm[(i * channels + c) * 2] = (byte)v;
                    pcm[(i * channels + c) * 2 + 1] = (byte)(v >> 8);
                }
            }
            var dest = new MemoryDest();
            // Raw PCM from memory gets a 16-bit header of the given rate and channels and is
            // collected in memory; only the finished file is written to disk.
            ActionProcessor.Run(new ActionChain { new MemorySource(pcm), new WAV.Wrap(new WaveFormDesc(rate, 16, channels)), dest });
            string fn = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".wav");
            File.WriteAllBytes(fn, dest.Data);
            return fn;
        }

        [Fact]
        public void WaveBecomesG722AndDecodesBackTo16kHzMono()
        {
            string wav = MakeToneWav(1.499, 44100, 2); // 23983 samples at 16 kHz: an odd count
            try
            {
                byte[] g722 = ConvertionTemplates.Get722FromAudioFile(wav);
                Assert.Equal(11992, g722.Length); // 1.499 s at 8000 bytes/s, the last sample padded

                using (var back = new WaveFile(new MemoryStream(ConvertionTemplates.GetWavFrom722(g722))))
                {
                    Assert.Equal(16000, back.Format.nSamplesPerSec);
                    Assert.Equal(1, back.Format.nChannels);
                    Assert.Equal(16, back.Format.wBitsPerSample);
                    // 23983 samples padded to 23984 make 11992 codes; decoding gives two samples
                    // per code, so 23984 16-bit samples, 47968 bytes.
                    Assert.Equal(23984 * 2, back.PCM.Length);
                    double sum = 0;
                    // Samples 8000 to 15999 are the middle half second, away from both ends; a
                    // sine of peak 12000 has an RMS of about 8485, so the bound of 5000 leaves
                    // room for coding loss.
                    for (int i = 8000; i < 16000; i++)
                    {
                        double s = (short)(back.PCM[2 * i] | (back.PCM[2 * i + 1] << 8));
                        sum += s * s;
                    }
                    Assert.True(Math.Sqrt(sum / 8000) > 5000, "the tone is lost");
                }
            }
            finally
            {
                File.Delete(wav);
            }
        }

        [Fact]
        public void Grt1ContainerGivesBackItsRingtoneAndADamagedOneIsRefused()
        {
            var ringtone = new byte[3000];
            // Seed 7 makes the ringtone bytes the same on every run.
            new Random(7).NextBytes(ringtone);
            string fn = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".grt");
            try
            {
                byte[] grt1 = ConvertionTemplates.Wrap722WithGRT1(ringtone, "Ring1.722");
                File.WriteAllBytes(fn, grt1);
                Assert.True(ConvertionTemplates.IsGRT1(fn));
                Assert.False(ConvertionTemplates.IsGRT2(fn));
                Assert.Equal(ringtone, ConvertionTemplates.Unwrap722fromGRT1(fn));

                // XOR with a non-zero value always changes the byte, so exactly one byte of the
                // container differs, and both the check and the unwrap must notice it.
                grt1[grt1.Length - 100] ^= 0x55;
                File.WriteAllBytes(fn, grt1);
                Assert.False(ConvertionTemplates.IsGRT1(fn));
                var ex = Assert.Throws<FileFormatException>(() => ConvertionTemplates.Unwrap722fromGRT1(fn));
                Assert.Equal("Data corrupted!", ex.Message);
            }
            finally
            {
                File.Delete(fn);
            }
        }

        [Fact]
        public void MidiFileIsCheckedAndPassedThroughThePhilipsConverter()
        {
            byte[] midi = { 0x4D, 0x54, 0x68, 0x64, 0, 0, 0, 6, 0, 0, 0, 1, 0, 0x60,
                            0x4D, 0x54, 0x72, 0x6B, 0, 0, 0, 12, 0, 0x90, 60, 100, 0x60, 0x80, 60, 0, 0, 0xFF, 0x2F, 0 };
            string fn = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".mid");
            try
            {
                File.WriteAllBytes(fn, midi);
                Assert.True(ConvertionTemplates.IsMidi(fn));
                Assert.Equal(midi, ConvertionTemplates.GetPhMidiFromFile(fn));

                // Text that begins with the same four-letter chunk tag but has no valid header
                // after it must be refused.
                File.WriteAllText(fn, "MThd but no MIDI file at all");
                Assert.False(ConvertionTemplates.IsMidi(fn));
            }
            finally
            {
                File.Delete(fn);
            }
        }
    }
}

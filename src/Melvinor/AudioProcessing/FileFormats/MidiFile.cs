using System;
using System.IO;

namespace Melvinor.AudioProcessing.FileFormats
{
    /// <summary>
    /// a Standard MIDI File, read by NAudio's MIDI reader
    /// </summary>
    public class MidiFile
    {
        public class MidiException : Exception
        {
            public MidiException(string msg, Exception inner) : base(msg, inner) { }
        }

        private readonly NAudio.Midi.MidiFile _file;

        /// <exception cref="MidiException">the stream holds no valid MIDI file</exception>
        public MidiFile(Stream s)
        {
            try
            {
                _file = new NAudio.Midi.MidiFile(s, false);
            }
            catch (Exception ex)
            {
                throw new MidiException("Not a MIDI file: " + ex.Message, ex);
            }
        }
    }
}

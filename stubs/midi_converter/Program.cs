// Stands in for midi_converter.exe, which MIDI.ConvertForPhillips runs (midi_converter in tmp out, in the temp folder)
// to make a MIDI file fit Philips handsets. This one converts nothing: it passes a Standard MIDI File through and
// reports as the caller reads it: banner lines, the input's name, a success line, the sizes of input and output.
using System;
using System.IO;
using System.Text;

static class MidiConverter
{
    static int Main(string[] args)
    {
        Console.Write("midi_converter (stand-in)\r\npasses a Standard MIDI File through\r\n\r\n");
        if (args.Length != 3)
        {
            Console.Write("usage: midi_converter infile tmpfile outfile\r\n");
            return 1;
        }
        byte[] midi = File.ReadAllBytes(args[0]);
        if (midi.Length < 14 || Encoding.ASCII.GetString(midi, 0, 4) != "MThd")
        {
            Console.Write("error: not a MIDI file\r\n");
            return 2;
        }
        File.WriteAllBytes(args[2], midi);
        Console.Write("{0}\r\nconversion successful\r\n{1}\r\n{1}\r\n", args[0], midi.Length);
        return 0;
    }
}

// Stands in for g722demo.exe, the ITU-T G.722 reference demo program that G722.ExternalEncoder/ExternalDecoder run
// with the temp folder as working directory:
//   g722demo [-q] -enc in.raw out.722   16-bit PCM, 16 kHz mono -> one 16-bit word per G.722 code (code in the low byte)
//   g722demo [-q] -dec in.722 out.raw   the other way
// The coding is handed on to NAudio's G722Codec (64 kbit/s).
using System;
using System.Collections.Generic;
using System.IO;
using NAudio.Codecs;

static class G722Demo
{
    static int Main(string[] args)
    {
        var a = new List<string>(args);
        bool quiet = a.Remove("-q");
        if (a.Count != 3 || (a[0] != "-enc" && a[0] != "-dec"))
        {
            Console.Error.WriteLine("usage: g722demo [-q] -enc|-dec infile outfile");
            return 1;
        }

        byte[] input = File.ReadAllBytes(a[1]);
        var words = new short[input.Length / 2];
        Buffer.BlockCopy(input, 0, words, 0, words.Length * 2);

        var codec = new G722Codec();
        var state = new G722CodecState(64000, G722Flags.None);
        short[] result;
        if (a[0] == "-enc")
        {
            Array.Resize(ref words, words.Length + words.Length % 2); // the codec takes samples in pairs: pad the last
            var codes = new byte[words.Length / 2 + 1];
            result = new short[codec.Encode(state, codes, words, words.Length)];
            for (int i = 0; i < result.Length; i++)
                result[i] = codes[i];
        }
        else
        {
            var codes = new byte[words.Length];
            for (int i = 0; i < codes.Length; i++)
                codes[i] = (byte)words[i];
            result = new short[codes.Length * 2];
            Array.Resize(ref result, codec.Decode(state, result, codes, codes.Length));
        }

        var output = new byte[result.Length * 2];
        Buffer.BlockCopy(result, 0, output, 0, output.Length);
        File.WriteAllBytes(a[2], output);
        if (!quiet)
            Console.WriteLine("{0}: {1} words in, {2} words out", a[0], words.Length, result.Length);
        return 0;
    }
}

using static Melvinor.Data.Products;

namespace Oblenia.Middleware
{
    /// <summary>
    /// How a product's realsound ringtones are made: its gain and high-pass cut-off from the product table, the sound
    /// format's defaults where the table names none.
    /// </summary>
    public static class Ringtones
    {
        public static float GetGain(Caps caps)
        {
            return caps.GotRingtoneGain ? caps.RingtoneGain : FileConvert.SoundFormat.DefaultGain;
        }

        public static double GetHPCF(Caps caps)
        {
            return caps.GotRingtoneHPCF ? caps.RingtoneHPCF : FileConvert.SoundFormat.DefaultHPCF;
        }
    }
}

namespace Oblenia.Middleware
{
    partial class Starface
    {
        public partial class Detector
        {
            /// <summary>Whether telephony looks out for a Starface client; cleared when telephony stops.</summary>
            public static bool Enabled { get; set; }
        }
    }
}

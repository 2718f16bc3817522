using Melvinor.AudioProcessing.Core;
using static Melvinor.AudioProcessing.Codecs.CodecActions;

namespace Melvinor.AudioProcessing.UI
{
    /// <summary>
    /// RealSound Pro, the handset's 32 kHz ringtones (733): encodes 16-bit mono PCM (or decodes 733 back to PCM)
    /// with the G.722 codec, as the ringtone editor renders 733.
    /// </summary>
    public class RealSoundPro : ArrayDataAction<byte>
    {
        private readonly IAction _codec;

        public RealSoundPro(RealSoundProConfigSet config, bool decode)
        {
            _codec = decode ? (IAction)new G722.ExternalDecoder() : new G722.ExternalEncoder();
        }

        public override object Data
        {
            get { return _codec.Data; }
            set { _codec.Data = value; }
        }
    }

    /// <summary>
    /// What a RealSound Pro sound is made for.
    /// </summary>
    public class RealSoundProConfigSet
    {
        public static readonly RealSoundProConfigSet RingtoneConfig = new RealSoundProConfigSet();
    }
}

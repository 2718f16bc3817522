/*
 * Core contracts for processing actions: ConvertAction reports its type arguments as the action's
 * input and output data types, WaveFormDesc carries sample rate, bit depth and channel count, and
 * ActionChain is an ordered list of actions.
 */
using System;
using System.Collections.Generic;

namespace Melvinor.AudioProcessing.Core
{
    public abstract class ConvertAction<A, B> : IAction
    {
        public abstract Object Data
        {
            get;
            set;
        }
        public Type InputDataType { get { return typeof(A); } }
        public Type OutputDataType { get { return typeof(B); } }
    }
    public struct WaveFormDesc
    {
        public int frq, nch, bps;
        /// <summary>
        /// Argument order is frequency, bits, channels, which differs from the field order;
        /// ToWAVEFORMAT passes the values on in that same argument order.
        /// </summary>
        public WaveFormDesc(int frequency, int bitsPerSample, int numChannels) 
        {
            this.frq = frequency;
            this.nch = numChannels;
            this.bps = bitsPerSample;
        }

        public Interop.WinAPI.WAVEFORMAT ToWAVEFORMAT() 
        {
            var ret = new Interop.WinAPI.WAVEFORMAT(frq, bps, nch);
            return ret;
        }
    }
    public partial class ActionChain : List<IAction>
    {

    }
}

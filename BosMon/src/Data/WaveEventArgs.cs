using BosMon.Exceptions;

using System;

namespace BosMon.Data
{
    /// <summary>
    /// Event Arguments for a wave packet
    /// </summary>
    public class WaveEventArgs : EventArgs
    {
        /// <summary>
        /// The packet
        /// </summary>
        public readonly WavePacket Packet;
        /// <summary>
        /// The source
        /// </summary>
        public readonly IWaveSource Source;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="waveSource"></param>
        /// <param name="wavePacket"></param>
        public WaveEventArgs(IWaveSource waveSource, WavePacket wavePacket)
        {
            // Neither argument is checked for null.
            Packet = wavePacket;
            Source = waveSource;
        }
    }


    /// <summary>
    /// Raw wave packet
    /// </summary>
    public class WavePacket
    {
        /// <summary>
        /// Value of Environment.TickCount when Data was received
        /// </summary>
        public readonly long SamplingTime;
        /// <summary>
        /// Hz
        /// </summary>
        public readonly int SamplingRate;
        /// <summary>
        /// Bits per Sample
        /// </summary>
        public readonly int BitsPerSample;
        /// <summary>
        /// Number of channels
        /// </summary>
        public readonly int NumChannels;
        /// <summary>
        /// Current Channel number
        /// </summary>
        public readonly int Channel;
        /// <summary>
        /// Wave data
        /// </summary>
        public readonly byte[] Data;
        /// <summary>
        /// Length of data
        /// </summary>
        public readonly int Length;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="samplingTime"></param>
        /// <param name="samplingRate"></param>
        /// <param name="bitsPerSample"></param>
        /// <param name="numChannels"></param>
        /// <param name="channel"></param>
        /// <param name="data"></param>
        /// <param name="length"></param>
        public WavePacket(long samplingTime, int samplingRate, int bitsPerSample, int numChannels, int channel, byte[] data, int length)
        {
            // Channel is a zero-based index, valid only from 0 to numChannels - 1; for stereo,
            // numChannels 2 allows channel 0 or 1. A numChannels of 0 or less rejects every
            // channel.
            if (channel < 0 || channel >= numChannels)
            {
                throw new BosMonArgumentException("channel");
            }
            SamplingTime = samplingTime;
            SamplingRate = samplingRate;
            BitsPerSample = bitsPerSample;
            NumChannels = numChannels;
            Channel = channel;
            // The array is stored by reference, so later writes by the caller show through.
            Data = data;
            // Length is kept apart from Data.Length and not checked against it; readers should use
            // Length for the valid byte count.
            Length = length;
        }
    }
}

/*
 * Prepares an Opus encoder and a matching decoder for voice. Init copies channel count and sample
 * rate from the given decoder configuration into a VOIP, constant-bitrate encoder configuration,
 * and derives the decoder configuration from that.
 */
using System.ComponentModel;
using System.Diagnostics;
using GarriTor.Devices;
using GarriTor;
using GarriTor.Wave;
using GarriTor.Helpers;
using GarriTor.Encoder;
using GarriTor.Decoder;

namespace GarriTor.Wave
{
    public class VoiceActivityDetection
    {
        public VoiceActivityDetection()
        {
            DelegateInvocation.Invoke();

        }
        #region Members Fields
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        private OpusDecoder decoder;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        private OpusEncoder encoder;
        #endregion

        #region Methods
        public bool Init(AudioDecoderConfiguration configuration)
        {
            OpusAudioEncoderConfiguration oconfiguration = new OpusAudioEncoderConfiguration();
            oconfiguration.Application = OpusApplication.OPUS_APPLICATION_VOIP;
            oconfiguration.BitrateMode = BitrateMode.CBR;
            // Fixed at 32000 bit/s and 16-bit samples, whatever the caller's configuration holds.
            oconfiguration.Bitrate = 32000;
            oconfiguration.BitsPerSample = 16;
            oconfiguration.Channels = configuration.Channels;
            oconfiguration.Samplerate = configuration.Samplerate;

            encoder = new OpusEncoder();
            // The decoder is still created when the encoder fails; Init returns true only when
            // both report OK.
            bool status = encoder.Init(oconfiguration).InitializationStatus == CodecOperationStatus.OK;
            // Building it from the encoder settings keeps both sides on the same channels and
            // rate.
            OpusAudioDecoderConfiguration dconfiguration = new OpusAudioDecoderConfiguration(oconfiguration);
            decoder = new OpusDecoder();
            return decoder.Init(dconfiguration).InitializationStatus == CodecOperationStatus.OK && status;
        }
        #endregion
    }
}

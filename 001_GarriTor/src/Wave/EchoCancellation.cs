/*
 * Runs native echo cancellation on fixed-size frames of 16-bit mono audio. EchoCancellationConfig
 * adds frame size and tail length to AudioConfig's format fields. Callers construct
 * EchoCancellation and call Init once with a config. Each Cancellation call then takes one
 * microphone frame and one playback frame, and Reset calls the native Clear. Init copies FrameSize
 * into the native object, and Cancellation checks both inputs against that stored value.
 */
using System;
using System.Linq;
using GarriTor.Helpers;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace GarriTor.Wave
{
    public class EchoCancellationConfig : AudioConfig
    {
        private int frameSize;
        public int FrameSize
        {
            get { return frameSize; }
            set { frameSize = value; }
        }
        
        
        private int tailLength;
        public int TailLength
        {
            get { return tailLength; }
            set { tailLength = value; }
        }
    }

    public class EchoCancellation
    {

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        unsafe InternalEC* internalEC;

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        EchoCancellationConfig InputConfiguration;
        
        public unsafe EchoCancellation()
        {
        	InternalEC* allocated = (InternalEC*)NativeMethods.New(8u);
        	InternalEC* constructed;
        	try
        	{
        		constructed = allocated != null ? allocated->Construct() : null;
        	}
        	catch
        	{
        		NativeMethods.Delete(allocated, 8u);
        		throw;
        	}
        	internalEC = constructed;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Init(EchoCancellationConfig configuration)
        {
            InputConfiguration = configuration;
            // The format checks come before the native Init call: one channel and 16 bits per
            // sample only.
            Precondition.Evaluate(configuration.Channels == 1, "Echo cancellation cannot be configured for more than 1 channel");
            Precondition.Evaluate(InputConfiguration.BitsPerSample == 16, "Echo cancellation can only be configured for 16-bit audio");
            // Stored in the native object so Cancellation can check frame sizes later without the
            // managed config.
            internalEC->frameSize = InputConfiguration.FrameSize;
            internalEC->Init(InputConfiguration.SampleRate, InputConfiguration.FrameSize, InputConfiguration.TailLength);
            // Returns true whenever execution gets here.
            return true;
        }

        public unsafe void Reset()
        {
            internalEC->Clear();
        }

        public unsafe MediaBuffer<byte> Cancellation(MediaBuffer<byte> microphoneInput, MediaBuffer<byte> playbackData)
        {
            // Shifting right by one turns the byte count into a count of 16-bit samples: with
            // FrameSize 160, each input must be 320 bytes. An odd count drops its last byte, so
            // 321 bytes also counts as 160 samples.
            int microphoneSamples = (microphoneInput.Buffer.Count >> 1);
            int playbackSamples = (playbackData.Buffer.Count >> 1);
            Precondition.Evaluate(microphoneSamples == internalEC->frameSize, "Echo cancellation input for microphone data must be equal to the configured frame size");
            Precondition.Evaluate(playbackSamples == internalEC->frameSize, "Echo cancellation input for playback data must be equal to the configured frame size");

            // The output has the same byte length as the microphone frame and carries its
            // metadata.
            MediaBuffer<byte> returnBuffer = new MediaBuffer<byte>(microphoneInput.Buffer.Count);
            returnBuffer.CopyMetaDataFrom(microphoneInput);
            // Pinning keeps each managed buffer at a fixed address while the native call reads and
            // writes through these pointers; all three are unpinned after it returns.
            byte* microphoneInputPinned = (byte*)microphoneInput.Buffer.Pin().ToPointer();
            byte* playbackDataPinned = (byte*)playbackData.Buffer.Pin().ToPointer();
            byte* returnBufferPinned = (byte*)returnBuffer.Buffer.Pin().ToPointer();
            internalEC->Cancellation(microphoneInputPinned, playbackDataPinned, returnBufferPinned);
            microphoneInput.Buffer.Unpin();
            playbackData.Buffer.Unpin();
            returnBuffer.Buffer.Unpin();
            return returnBuffer;
        }
    }
}

/*
 * Converts 16-bit audio from one sample rate to another using a native resampler object. The
 * caller sets the Input and Output formats and then calls Init, which checks them, configures the
 * native object and marks the instance ready. Resample then sends each buffer through the private
 * native overload and copies metadata from the source buffer. The native object is allocated in
 * the constructor and released by Dispose or the finalizer.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Security;
using Decoder;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Security.Policy;
using GarriTor;
using System.Runtime.InteropServices;

namespace GarriTor.Wave
{
    public class AudioConfig
    {
        private int sampleRate;
        private int bitsPerSample;
        private int channels;

        public AudioConfig()
        {
            // The sample rate starts at zero and must be set before Init. Init accepts the 16-bit,
            // one-channel defaults.
            sampleRate = 0;
            bitsPerSample = 16;
            channels = 1;
        }
        public int SampleRate
        {
            get { return this.sampleRate; }
            set { this.sampleRate = value; }
        }

        public int BitsPerSample
        {
            get { return this.bitsPerSample; }
            set { this.bitsPerSample = value; }
        }

        public int Channels
        {
            get { return this.channels; }
            set { this.channels = value; }
        }
    }

    public partial class Resampler : IDisposable
    {
        private AudioConfig inputConfiguration;
        private AudioConfig outputConfiguration;

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int upSample;

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int downSample;

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool isInitialized;

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool m_isDisposed;

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        unsafe BaseResampler* resampler;

        public unsafe Resampler()
        {
            upSample = 0;
            downSample = 0;
            m_isDisposed = false;
            inputConfiguration = new AudioConfig();
            outputConfiguration = new AudioConfig();
            isInitialized = false;
			// Allocates 24 bytes of native memory and constructs the resampler in place. If
			// construction throws, the raw block is freed before the exception is rethrown. A null
			// allocation leaves resampler null.
			BaseResampler* allocated = (BaseResampler*)NativeMethods.New(24u);
			BaseResampler* constructed;
			try
			{
				constructed = allocated != null ? allocated->Construct() : null;
			}
			catch
			{
				NativeMethods.Delete(allocated);
				throw;
			}
			resampler = constructed;
            GarriTor.DelegateInvocation.Invoke();
        }

        ~Resampler()
        {
        	// Runs only when Dispose was not called, because Dispose suppresses finalization.
        	this.ReleaseNative();
        }

        private void DisposeImpl()
        {
            if (!m_isDisposed)
            {
                ReleaseNative();
                m_isDisposed = true;
            }
        }

        private unsafe void ReleaseNative()
        {
            // The null check covers a failed allocation in the constructor. The object is disposed
            // before its memory is freed.
            if (resampler != null)
			{
				resampler->Dispose();
				NativeMethods.Delete(resampler);
			}
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Init()
        {
            // Unequal channel counts and non-16-bit samples throw NotSupportedException instead of
            // returning false.
            if (this.inputConfiguration.Channels != this.outputConfiguration.Channels)
            {
                throw new System.NotSupportedException("The number of input and output channels must be the same");
            }
            if (((this.inputConfiguration.BitsPerSample == 0x10) && (this.outputConfiguration.BitsPerSample == 0x10)))
            {
                // Both rates are in units of 100 Hz, using integer division. For example, 44100 to
                // 16000 gives downSample 441 and upSample 160.
                upSample = (this.outputConfiguration.SampleRate / 100);
                downSample = (this.inputConfiguration.SampleRate / 100);

                resampler->Init(0x10, this.inputConfiguration.Channels, this.inputConfiguration.SampleRate);

                resampler->InitOutput(0x10, this.outputConfiguration.Channels, this.outputConfiguration.SampleRate);
                { 
                // Init returns the native object's enabled state. That state also decides whether
                // the private Resample overload does any work.
                bool returnValue = resampler->IsEnabled();
                isInitialized = returnValue;
                return returnValue;
                }
            }
            throw new System.NotSupportedException("Resampler only supports 16-bit sample size.");
        }

        public MediaBuffer<byte> Resample(MediaBuffer<byte> buffer)
        {
            // Null means Init has not succeeded or the native side produced no samples. The null
            // is passed on to the caller.
            OffsetBuffer<byte> resampledData = Resample(buffer.Buffer);
            if ((resampledData == null))
            {
                return null;
            }
            else
            {
                return new MediaBuffer<byte>(resampledData).CopyMetaDataFrom(buffer);
            }
        }

        public AudioConfig Input
        {
            get { return inputConfiguration; }
            set { inputConfiguration = value; }
        }

        public AudioConfig Output
        {
            get { return outputConfiguration; }
            set { outputConfiguration = value; }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // With disposing true, the release runs at most once through DisposeImpl. The
            // finalizer path releases directly.
            if (disposing)
            {
                DisposeImpl();
            }
            else
            {
            	ReleaseNative();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization stops the finalizer from releasing the native object a
            // second time.
            GC.SuppressFinalize(this);
        }
    }
}

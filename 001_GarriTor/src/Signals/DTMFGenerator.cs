/*
 * Wraps a 40-byte native ToneGenerator in DTMF mode and turns its output into managed byte arrays.
 * Construction, Init, the sample-format properties and disposal follow the detector wrapper,
 * except that this constructor sets no sample rate. Generate asks the native object for a packet,
 * copies its bytes out and releases the packet itself, so callers only ever hold managed memory.
 * DisposeImpl nulls gen after release, which makes repeated disposal do nothing.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Signals;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Security.Policy;
using GarriTor.Helpers;
using System.Runtime.InteropServices;

namespace GarriTor.Signals
{
    public class DTMFGenerator : System.IDisposable
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        private unsafe global::Signals.ToneGenerator* gen;

        public unsafe DTMFGenerator()
		{
        	global::Signals.ToneGenerator* allocated = (global::Signals.ToneGenerator*)NativeMethods.New(40u);
        	global::Signals.ToneGenerator* constructed;
			try
			{
				constructed = allocated != null ? allocated->Construct() : null;
			}
			catch
			{
				NativeMethods.Delete(allocated, 40u);
				throw;
			}
			gen = constructed;
			// Selects DTMF tones before Init or Generate are used.
			gen->SetType(global::Signals.ToneGenerator.GeneratorTypes.DTMF);
            GarriTor.DelegateInvocation.Invoke();
        }

        ~DTMFGenerator()
        {
			DisposeImpl();
        }

		private unsafe void DisposeImpl()
        {
            if (gen != null)
            {
                gen->Dispose();
            	NativeMethods.Delete(gen, 40u);
            }
            gen = null;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Init()
        {
            return gen->SetFrequencyMapping();
        }

        public unsafe int SampleFrequency
        {
            get
            {
                return (int)gen->SampleFrequency();
            }
            set
            {
                gen->SampleFrequency((uint)value);
            }
        }

        public unsafe int BitsPerSample
        {
            get { return (int)gen->SampleSizeBits(); }
        }

        public int Channels
        {
            get { return 1; }
        }

        /// <summary>
        /// The returned packet belongs to this method: every non-null packet is disposed and its
        /// 104 bytes freed before returning. For a packet with Count 320 the caller receives a new
        /// byte[320] holding a copy of Data_. A null result means either no packet or an empty one.
        /// </summary>
        public unsafe byte[] Generate(sbyte tone, uint duration, uint volume)
        {
            global::Network.RawPacket* genSamples = gen->Generate(tone, duration, volume);
            if ((genSamples == null))
            {
                return null;
            }

            {
                byte[] returnValue;
                {
                    uint sampleBufferLength = (uint)genSamples->Count;
                    if ((sampleBufferLength == 0))
                    {
                        // An empty packet is released as below before null is returned.
                        genSamples->Dispose();
                        NativeMethods.Delete(genSamples, 104u);
                        return null;
                    }
                    returnValue = new byte[(int)sampleBufferLength];
                    // Copies Count bytes while the packet is still alive; Data_ is not read after
                    // the release below.
                    Marshal.Copy(new IntPtr(genSamples->Data_), returnValue, 0, genSamples->Count);
                }
                genSamples->Dispose();
                NativeMethods.Delete(genSamples, 104u);
                return returnValue;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches run the same release.
            if (disposing)
            {
                DisposeImpl();
            }
            else
            {
                DisposeImpl();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

}

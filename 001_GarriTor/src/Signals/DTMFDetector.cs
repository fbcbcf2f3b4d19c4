/*
 * Wraps a 40-byte native ToneGenerator, set to DTMF mode, as a detector and exposes its sample
 * format through properties. The constructor frees the raw block if the native constructor throws,
 * then sets the type and the default rate. Init builds the frequency mapping and returns the
 * native result. The finalizer and both Dispose paths end in DisposeImpl, which nulls det after
 * releasing it, so a second release does nothing.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Policy;
using Signals;

namespace GarriTor.Signals
{
    public class DTMFDetector : IDisposable
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private unsafe global::Signals.ToneGenerator* det;

        public unsafe DTMFDetector()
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
			det = constructed;
			det->SetType(global::Signals.ToneGenerator.GeneratorTypes.DTMF);
            GarriTor.DelegateInvocation.Invoke();
			// Fixes the default sample rate at 8000 until a caller sets SampleFrequency.
			det->SampleFrequency(8000);
		}

        ~DTMFDetector()
        {
        	this.DisposeImpl();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Init()
        {
            return det->SetFrequencyMapping();
        }


        public unsafe int SampleFrequency
        {
            get
            {
                return (int)det->SampleFrequency();
            }
            set
            {
                // In the default unchecked context the int is cast to uint without a check, so a
                // negative value wraps: -1 becomes 4294967295.
                det->SampleFrequency((uint)value);
            }
        }

        public unsafe int BitsPerSample
        {
            get { return (int)det->SampleSizeBits(); }
        }

        public int Channels
        {
            // Fixed at one channel; the native object is not asked.
            get { return 1; }
        }
        
        private unsafe void DisposeImpl()
        {
        	if (det != null)
			{
				det->Dispose();
				NativeMethods.Delete(det, 40u);
			}
			det = null;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches run the same release, so calls from Dispose and from the finalizer
            // behave alike.
            if (disposing)
            {
            	DisposeImpl();
                return;
            }
            DisposeImpl();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}

/*
 * Owns a two-level native allocation: a 4-byte InternalFaceDetection holder whose detector field
 * points at a separately allocated and constructed 4-byte FaceDetectionNative. Construction
 * unwinds level by level on failure, and impl is assigned only after both levels succeed.
 * Dispose(true) releases through the m_isDisposed guard, so repeated calls free once. The
 * finalizer calls ReleaseNative without the guard.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Policy;
using ImageProcessing;

namespace GarriTor.Imaging
{
    public class FaceDetector : IDisposable
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool m_isDisposed;

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private unsafe InternalFaceDetection* impl;

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        FaceDetectorConfiguration configuration;

		public unsafe FaceDetector()
        {
			m_isDisposed = false;
			InternalFaceDetection* allocated = (InternalFaceDetection*)NativeMethods.New(4u);
			try
			{
				// If the holder allocation returned null, no detector is built and impl ends up
				// null, which ReleaseNative then skips.
				if (allocated != null)
				{
					FaceDetectionNative* nativeAllocated = (FaceDetectionNative*)NativeMethods.New(4u);
					try
					{
						allocated->detector = nativeAllocated != null ? nativeAllocated->Construct() : null;
					}
					catch
					{
						// Frees the inner block and rethrows, so the outer catch also frees the
						// holder and impl stays unassigned.
						NativeMethods.Delete(nativeAllocated, 4u);
						throw;
					}
				}
			}
			catch
			{
				NativeMethods.Delete(allocated, 4u);
				throw;
			}
			impl = allocated;
		}

        ~FaceDetector()
        {
            Dispose(false);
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
			if (impl != null)
			{
				// Lets the holder release what it owns before its own 4 bytes go back through
				// NativeMethods.Delete.
				impl->Dispose();
				NativeMethods.Delete(impl, 4u);
			}
		}
		
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
			if (disposing)
            {
                DisposeImpl();
                return;
            }

			ReleaseNative();
		}
		
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}

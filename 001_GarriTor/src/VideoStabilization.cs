/*
 * Sets up a native transform chain that stabilizes RGB24 video. One color converter turns RGB24
 * into NV12, the stabilizer works on NV12 in and out, and a second converter turns NV12 back into
 * RGB24. The constructor allocates and constructs the three native objects. Init, which must
 * follow it, initializes each one, sets its input and output types at the configured frame size
 * and calls ProcessInput on it. Disposal goes through ReleaseResources once on the managed path,
 * guarded by m_isDisposed, or through DisposeNativeObjects directly otherwise.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using GarriTor.Helpers;

namespace GarriTor
{
    public partial class VideoStabilization : ATransformProcessor, IDisposable
    {
        public unsafe VideoStabilization()
        {
            // Each native object gets its own block; when its Construct throws, only that block is
            // freed, with its size, before the exception propagates.
            CommonCodec.MFVideoStabilizer* stabilizerMemory = (CommonCodec.MFVideoStabilizer*)NativeMethods.New(24);
            try
            {
                stabilizer = stabilizerMemory != null ? CommonCodec.MFVideoStabilizer.Construct(stabilizerMemory) : null;
            }
            catch
            {
                NativeMethods.Delete(stabilizerMemory, 24);
                throw;
            }

            CommonCodec.MFColorConverter* inputMemory = (CommonCodec.MFColorConverter*)NativeMethods.New(44);
            try
            {
                inputColorConverter = inputMemory != null ? CommonCodec.MFColorConverter.Construct(inputMemory) : null;
            }
            catch
            {
                NativeMethods.Delete(inputMemory, 44);
                throw;
            }

            CommonCodec.MFColorConverter* outputMemory = (CommonCodec.MFColorConverter*)NativeMethods.New(44);
            try
            {
                outputColorConverter = outputMemory != null ? CommonCodec.MFColorConverter.Construct(outputMemory) : null;
            }
            catch
            {
                NativeMethods.Delete(outputMemory, 44);
                throw;
            }
            DelegateInvocation.Invoke();
        }
        #region Methods
        public unsafe bool Init(PictureTransformConfiguration configuration)
        {
            // Before Windows 8, Init returns false without touching the native objects or width
            // and height.
            if (!WindowsVersion.IsGreaterOrEqual(WindowsVersionType.Win8))
                return false;

            // All three transforms are initialized before any type is set on them.
            CommonCodec.MFColorConverter.MFT_Init(inputColorConverter);
            CommonCodec.MFColorConverter.MFT_Init(outputColorConverter);
            CommonCodec.MFVideoStabilizer.MFT_Init(stabilizer);

            // The input size is used for every type below, so frames keep it end to end: a
            // 1280x720 RGB24 frame stays 1280x720 through NV12 and back.
            width = configuration.InputWidth;
            height = configuration.InputHeight;

            // Input converter: RGB24 in, NV12 out, the format the stabilizer is given.
            CommonCodec.MFColorConverter.MFT_SetType(inputColorConverter, CommonCodec.MFVideoFormat_RGB24, width, height);
            CommonCodec.MFColorConverter.MFT_SetOutput(inputColorConverter, CommonCodec.MFVideoFormat_NV12, width, height);

            // Output converter: the reverse, taking the stabilizer's NV12 back to RGB24.
            CommonCodec.MFColorConverter.MFT_SetType(outputColorConverter, CommonCodec.MFVideoFormat_NV12, width, height);
            CommonCodec.MFColorConverter.MFT_SetOutput(outputColorConverter, CommonCodec.MFVideoFormat_RGB24, width, height);

            // The stabilizer keeps NV12 on both sides, sitting between the two converters.
            CommonCodec.MFVideoStabilizer.MFT_SetType(stabilizer, CommonCodec.MFVideoFormat_NV12, width, height);
            CommonCodec.MFVideoStabilizer.MFT_SetOutput(stabilizer, CommonCodec.MFVideoFormat_NV12, width, height);

            // Results of these native calls are not checked; once the version check passes, Init
            // reports true.
            CommonCodec.MFColorConverter.MFT_ProcessInput(inputColorConverter);
            CommonCodec.MFColorConverter.MFT_ProcessInput(outputColorConverter);

            CommonCodec.MFVideoStabilizer.MFT_ProcessInput(stabilizer);
            return true;
        }
        #endregion
        #region Disposer
        // Protected implementation of Dispose pattern.
        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose(bool disposing)
        {
            // The managed path goes through the m_isDisposed guard; the other path frees native
            // objects directly.
            if (disposing)
            {
                ReleaseResources();
            }
            else
            {
                DisposeNativeObjects();
            }
        }

        /// <summary>
        /// Sealed, so subclasses change disposal only through Dispose(bool); the finalizer is
        /// suppressed after cleanup.
        /// </summary>
        public sealed override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Members Fields
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        private unsafe CommonCodec.MFVideoStabilizer* stabilizer;
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private unsafe CommonCodec.MFColorConverter* inputColorConverter;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        private unsafe CommonCodec.MFColorConverter* outputColorConverter;
        /// <summary>
        /// Frame size from the last Init that passed the version check; zero until then.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        private int width;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        private int height;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool m_isDisposed;
        #endregion

        #region Private Methods
        private void ReleaseResources()
        {
            if (!m_isDisposed)
            {
                DisposeNativeObjects ();
                m_isDisposed = true;
            }
        }
        #endregion
    }
}

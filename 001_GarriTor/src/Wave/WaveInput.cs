/*
 * Captures audio from a device through a native WaveIn object and returns it as MediaBuffers
 * stamped with start and end times. Samples are taken either by polling GetNextSamples or, when
 * OnSamplesAvailable has subscribers at Start, by a background thread that waits on the device and
 * raises the event. Both paths read through GetNextDataTimed, which keeps the running byte total
 * and previous end time that make successive buffers follow on in time. Stop and Close join that
 * thread before touching the device, and Close, reached from Dispose, stops, closes and frees the
 * native device and nulls win.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using GarriTor.Devices;
using GarriTor.Helpers;

namespace GarriTor.Wave
{
    /// <summary>
    /// The callback thread creates one instance and reuses it for every event, overwriting Samples
    /// each time, so a handler that keeps the args sees later data.
    /// </summary>
    public class WaveInputEventArgs : System.EventArgs
    {
        public MediaBuffer<byte> Samples;
    }

    public partial class WaveInput : IDisposable
    {
        /// <summary>
        /// The subscriber count is what Start checks to decide whether to launch the callback
        /// thread; the handler chain itself is what the thread and GetNextSamples test.
        /// </summary>
        public event EventHandler<WaveInputEventArgs> OnSamplesAvailable
        {
            add
            {
                // Adding the same handler twice keeps two entries and counts two.
                samplesAvailableHandlers = (EventHandler<WaveInputEventArgs>)System.Delegate.Combine(samplesAvailableHandlers, value);
                Interlocked.Increment(ref eventHandlerSubscriberCount);
            }
            remove
            {
                EventHandler<WaveInputEventArgs> before = samplesAvailableHandlers;
                samplesAvailableHandlers = (EventHandler<WaveInputEventArgs>)System.Delegate.Remove(before, value);
                // Only a handler that was there is counted off.
                if (samplesAvailableHandlers != before)
                    Interlocked.Decrement(ref eventHandlerSubscriberCount);
            }
        }
        EventHandler<WaveInputEventArgs> samplesAvailableHandlers;
        long eventHandlerSubscriberCount;

        #region Members Fields
        /// <summary>
        /// Native capture device; Close sets it to null and frees its block.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        private unsafe Audio.WaveIn* win;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool m_isDisposed;
        /// <summary>
        /// End tick of the last buffer returned, used as the start of the next one; begins at zero.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        private long previousEndTime;
        /// <summary>
        /// Volatile so the callback loop sees StopCallBackThread clearing it.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private volatile bool isThreadRunning;
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Thread waitSampleThread;
        /// <summary>
        /// Total bytes returned since construction; only GetNextDataTimed adds to it and nothing
        /// resets it, so timestamps keep growing across Stop and Start.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private long retrievedByteCount;
        #endregion
        #region Construction related functions

        public unsafe WaveInput()
        {
            m_isDisposed = false;
            // The 200-byte native device block is freed here only if Construct throws.
            Audio.WaveIn* memory = (Audio.WaveIn*)NativeMethods.New(200);
            try
            {
                win = memory != null ? Audio.WaveIn.Construct(memory) : null;
            }
            catch
            {
                NativeMethods.Delete(memory, 200);
                throw;
            }
            // Default capture format: 16-bit mono at 44100 Hz, which is 88200 bytes per second.
            win->SetBitsPerSample(16);
            win->SetChannels(1);
            win->SetSampleRate(44100);

            isThreadRunning = false;
            waitSampleThread = null;
            previousEndTime = 0L;

            eventHandlerSubscriberCount = 0;
            DelegateInvocation.Invoke();
        }

        /// <summary>
        /// Close runs at most once through this guard; later calls find m_isDisposed set.
        /// </summary>
        private void ReleaseResources()
        {
            if (!m_isDisposed)
            {
                Close();
                m_isDisposed = true;
            }
        }

        private void DisposeNativeObjects()
        {
            Close();
        }
        #endregion

        #region Device Initialization

        /// <summary>
        /// Nothing to initialize; always succeeds.
        /// </summary>
        public bool Init()
        {
            return true;
        }

        public unsafe bool OpenDevice(AudioDeviceInfo DeviceInfo)
        {
            // A null info falls back to the default path of the name overload; otherwise the
            // device is reset and opened by its index, with no list lookup.
            if (DeviceInfo == null)
                return OpenDevice((string)null);

            win->Reset();
            return win->OpenDevice(DeviceInfo.Index);

        }

        public unsafe bool OpenDevice(string DeviceName)
        {
            AudioDeviceInfo deviceInfo;

            //Is name specified?
            if (DeviceName == null)
            {
                // With no name given, the device listed with index uint.MaxValue supplies the
                // name, which is resolved again below, so the device opened is the first in the
                // list with that name; with no such entry the call returns false.
                deviceInfo = FindDeviceByIndex(uint.MaxValue);
                if (deviceInfo == null)
                    return false;
                DeviceName = deviceInfo.Name;
            }

            // Exact, case-sensitive match on Name; false when no device matches.
            deviceInfo = FindDeviceByName(DeviceName);
            if (deviceInfo == null)
                return false;

            win->Reset();
            return win->OpenDevice(deviceInfo.Index);
        }

        public bool OpenDevice()
        {

            return OpenDevice((string)null);
        }

        /// <summary>
        /// Closes only the native device; the callback thread, if running, keeps waiting until
        /// Stop.
        /// </summary>
        public unsafe void CloseDevice()
        {
            win->Close();
        }
        #endregion
        #region Control Functions

        public unsafe void Start()
        {
            // Subscribers are counted only here: the thread starts before the device only if at
            // least one handler exists, and handlers added after Start get no events until Stop
            // and Start again.
            if (Interlocked.Read(ref eventHandlerSubscriberCount) > 0)
                StartCallBackThread();
            win->Start();
        }

        public unsafe void Stop()
        {
            // The thread is joined first, which can take up to its 500 ms poll plus any handler
            // call, so no event is raised once the device is stopped.
            StopCallBackThread();

            win->Stop();
        }

        public unsafe void ClearBuffers()
        {
            win->ClearBuffers();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The format properties cast between int and uint, so a negative value reaches the native
        /// setter as a large unsigned number.
        /// </summary>
        public unsafe int Channels
        {
            get
            {
                return (int)win->GetChannels();
            }
            set
            {
                win->SetChannels((uint)value);
            }
        }

        public unsafe AudioChannel ChannelMask
        {
            get
            {
                return win->ChannelMask;
            }
            set
            {
                win->ChannelMask = value;
            }
        }

        public unsafe int SampleRate
        {
            get
            {
                return (int)win->GetSampleRate();
            }
            set
            {
                win->SetSampleRate((uint)value);
            }
        }

        public unsafe int BitsPerSample
        {
            get
            {
                return (int)win->GetBitsPerSample();
            }
            set
            {
                win->SetBitsPerSample((uint)value);
            }
        }

        public unsafe bool SamplesAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // True when the native available count is nonzero.
                return win->SamplesAvailable() != 0;
            }
        }

        public unsafe int BytesAvailable
        {
            get
            {
                return win->bytesAvailable_;
            }
        }

        public unsafe int TransferBufferSize
        {
            get
            {
                return (int)win->GetTransferBufferSizeBytes();
            }
            set
            {
                win->SetTransferBufferSizeBytes((uint)value);
            }
        }

        public unsafe int TransferBufferCount
        {
            get
            {
                return win->GetTransferBufferQueueCount();
            }
            set
            {
                win->SetTransferBufferQueueCount(value);
            }
        }
        #endregion

        #region API Wrappers

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool WaitSamplesAvailable(int milliseconds)
        {
            // Blocks for up to the given milliseconds; the callback thread uses the same native
            // wait with 500.
            return win->WaitSamplesAvailable(milliseconds);
        }

        public unsafe int SetTransferBufferSizeMilliseconds(int milliseconds)
        {
            int bufferSize, bytesPerSecond;
            int sampleRate, channels, bitsPerSample;

            sampleRate = (int)win->GetSampleRate();
            channels   = (int)win->GetChannels();
            bitsPerSample = (int)win->GetBitsPerSample();

            // At 16-bit mono 44100 Hz, bytesPerSecond is 16*1*44100>>3 = 88200, so 20 ms gives
            // 88200*20/1000 = 1764 bytes; integer division truncates, and at that rate the int
            // product overflows from 24348 ms.
            bytesPerSecond = (bitsPerSample * channels * sampleRate) >> 3;
            bufferSize = (bytesPerSecond * milliseconds) / 1000;

            win->SetTransferBufferSizeBytes((uint)bufferSize);
            return bufferSize;
        }

        public AudioDeviceInfo FindDeviceByName(string deviceName)
        {
            List<AudioDeviceInfo> devices = Devices;
            // A null Devices list gives null, the same as no match.
            if (null == devices)
                return null;

            foreach (AudioDeviceInfo device in devices)
            {
                if (device.Name == deviceName)
                    return device;
            }
            return null;
        }

        public AudioDeviceInfo FindDeviceByIndex(uint index)
        {
            List<AudioDeviceInfo> devices = Devices;

            if (null == devices)
                return null;
            foreach (AudioDeviceInfo device in devices)
            {
                // The first device in the list with this index wins.
                if (device.Index == index)
                    return device;
            }
            return null;
        }

       
        public MediaBuffer<byte> GetNextSamples()
        {
            // Polling requires that no handler is subscribed, checked through
            // Precondition.Evaluate, so samples are not split between the thread and a caller.
            Precondition.Evaluate(samplesAvailableHandlers == null, "Cannot call GetNextSamples when eventing is also used.");
            return this.GetNextDataTimed();
        }
        #endregion

        #region Internal Code
        unsafe private Guid FromGUID(global::_GUID* guid)
        {
            // Rebuilds a managed Guid from the native layout: bytes 0-3 as an int, 4-5 and 6-7 as
            // shorts, then bytes 8 to 15 one by one.
            return new Guid(((int*)guid)[0],
                ((short*)guid)[2],
                ((short*)guid)[3],
            ((byte*)guid)[8],
            ((byte*)guid)[9],
            ((byte*)guid)[10],
            ((byte*)guid)[11],
            ((byte*)guid)[12],
            ((byte*)guid)[13],
            ((byte*)guid)[14],
            ((byte*)guid)[15]);
        }

        private static String LookupDeviceNameByGuid(String guid)
        {
            // Looks under the local machine key System\CurrentControlSet\Control\MediaCategories
            // for a subkey named by the GUID string and returns its Name value; a missing subkey
            // gives null.
            using (RegistryKey categories = Registry.LocalMachine.OpenSubKey("System\\CurrentControlSet\\Control\\MediaCategories"))
            using (RegistryKey key = categories.OpenSubKey(guid))
            {
                if (key != null)
                    return (String)key.GetValue("Name");
            }

            return null;
        }

        unsafe private byte[] GetNextDataRaw()
        {
            // One packet per call: its bytesRecorded bytes are copied out, the buffer is handed
            // back to the device and the 8-byte packet wrapper is freed; null when no packet is
            // waiting.
            Audio.FramePacket* f = win->GetNextPacket();

            if (f == null)
                return null;

            byte[] data = new byte[f->bytesRecorded];
            Marshal.Copy(new IntPtr(f->buffer), data, 0, data.Length);
            win->RelesasePacket(f->buffer);
            NativeMethods.Delete(f, 8);

            return data;
        }


        unsafe private byte[] GetAllDataRaw()
        {
            int index;
            Network.RawPacket* r;
            Audio.FramePacket* f;
            byte[] data;

            // The count is taken once, so packets arriving during the loop stay queued; a null
            // packet is skipped but still uses up one pass.
            uint numPackets = win->SamplesAvailable();
            if (numPackets == 0)
                return null;

            Network.RawPacket* memory = (Network.RawPacket*)NativeMethods.New(104);
            try
            {
                r = memory != null ? Network.RawPacket.Construct(memory) : null;
            }
            catch
            {
                NativeMethods.Delete(memory, 104);
                throw;
            }

            for (index = 0; index < numPackets; ++index)
            {
                f = win->GetNextPacket();
                if (f == null)
                    continue;
                r->AddData(f->buffer, (uint)f->bytesRecorded);
                win->RelesasePacket(f->buffer);
                NativeMethods.Delete(f, 8);
            }

            uint length = (uint)r->length;
            // Null both when nothing was queued and when the packets held zero bytes; on each exit
            // after allocation the RawPacket is cleared and freed.
            if (length == 0)
            {
                r->Clear();
                NativeMethods.Delete(r, 104);
                return null;
            }

            data = new byte[length];

            Marshal.Copy(new IntPtr(r->raw_buffer), data, 0, data.Length);
            r->Clear();
            NativeMethods.Delete(r, 104);

            return data;
        }

        /// <summary>
        /// Timestamps come from the running byte total, not the clock. At 44100 Hz mono, 88200
        /// bytes end at 1 second; the divisor takes BitsPerSample / 8 bytes per sample.
        /// </summary>
        unsafe private MediaBuffer<byte> GetNextDataTimed()
        {
            // The start time is taken before reading, so each buffer starts exactly where the
            // previous one ended.
            long previousEndTime = this.previousEndTime;
            byte[] data = GetNextDataRaw();

            // No packet: neither the byte total nor the end time changes.
            if (data == null)
                return null;

            retrievedByteCount += data.Length;

         
            int channels, sampleRate;
            channels  = (int)win->GetChannels();
            sampleRate  = (int)win->GetSampleRate();

            // At 16-bit stereo 48000 Hz, a running total of 19200 bytes gives
            // 19200*10000000/(48000*2*2) = 1000000 ticks, or 100 ms. The total is divided by the
            // current format, so changing the format between calls rescales all earlier bytes too.
            long dataEncodeTime = retrievedByteCount * TimeSpan.TicksPerSecond / (sampleRate * channels * ((int)win->GetBitsPerSample() / 8));

            // Each buffer carries the format as read from the device at this moment.
            AudioMediaBuffer mb = new AudioMediaBuffer(data) { BitsPerSample = (int)win->GetBitsPerSample(), Channels = (int)win->GetChannels(), Samplerate = (int)win->GetSampleRate() };
            mb.StartTime = TimeSpan.FromTicks(previousEndTime);
            mb.EndTime = TimeSpan.FromTicks(dataEncodeTime);
            this.previousEndTime = dataEncodeTime;
            return mb;
        }

        #endregion

        #region Multithreaded Wave In Thread
        private unsafe void StartCallBackThread()
        {
            // A second start while a thread exists is reported through the precondition.
            Precondition.Evaluate(this.isThreadRunning == false &&
                                  this.waitSampleThread == null, "WaitSampleAvailable can only be started once.");

            this.waitSampleThread = new Thread(WaveInSamplesAvailableThread);
            waitSampleThread.Name = "WaveInputSampleThread";
            // A background thread, so it does not keep the process alive.
            this.waitSampleThread.IsBackground = true;
            // The flag is set before Start so the loop does not exit on its first check.
            this.isThreadRunning = true;
            this.waitSampleThread.Start();
        }

        private unsafe void StopCallBackThread()
        {
            // Never started means nothing to do; a thread object with the flag already cleared is
            // reported as an invalid state.
            if (this.isThreadRunning == false)
            {
                if (this.waitSampleThread == null)
                    return;
                Precondition.Evaluate(false, "Unable to stop WaitSampleThread because of invalid program state.");
            }
            this.isThreadRunning = false;
            // Join waits for the current 500 ms wait and any handler call in progress to finish.
            this.waitSampleThread.Join();
            this.waitSampleThread = null;
        }

        private unsafe void WaveInSamplesAvailableThread()
        {
            WaveInputEventArgs args = new WaveInputEventArgs();
            EventHandler<WaveInputEventArgs> handlers;

            while (this.isThreadRunning)
            {
                // The 500 ms timeout bounds how long the loop goes without seeing the flag
                // cleared. Events are raised only while a handler is subscribed, and when
                // GetNextDataTimed finds no packet, handlers still run with Samples null.
                if (win->WaitSamplesAvailable(500) && samplesAvailableHandlers != null)
                {
                    args.Samples = GetNextDataTimed();
                    // A local copy, so a handler removed after the check above cannot leave a null
                    // to invoke.
                    handlers = samplesAvailableHandlers;
                    if (handlers != null)
                        handlers(this, args);
                }
            }
            Debug.WriteLine("WaveInThread exited.");
            isThreadRunning = false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool hasSampleAvailableEventSet()
        {
            return samplesAvailableHandlers != null;
        }

       
        #endregion

        /// <summary>
        /// The callback thread is joined before the device is stopped and freed, and win is set to
        /// null so a second Close skips the native part.
        /// </summary>
        private unsafe void Close()
        {
            this.StopCallBackThread();
            Audio.WaveIn* device = this.win;
            if (device != null)
            {
                // The device is stopped before it is closed and its 200-byte block freed.
                device->Stop();
                Audio.WaveIn* deviceToDelete = this.win;
                if (deviceToDelete != null)
                {
                    Audio.WaveIn.CloseDevice(deviceToDelete);
                    NativeMethods.Delete(deviceToDelete, 200);
                }
                this.win = null;
            }
        }

        #region Disposer
        // Protected implementation of Dispose pattern.
        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose(bool disposing)
        {
            // The managed path goes through m_isDisposed; the other path calls Close directly.
            if (disposing)
            {
                ReleaseResources();
            }
            else
            {
                Close();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    };

    #region WaveOutDeviceCaps
    /// <summary>
    /// Playback capabilities as three flags fixed at construction; the setters are private, and the
    /// getters marshal each value as a one-byte bool.
    /// </summary>
    public class WaveOutDeviceCapabilities
    {
        public WaveOutDeviceCapabilities([MarshalAs(UnmanagedType.U1)] bool Volume, [MarshalAs(UnmanagedType.U1)] bool Pitch, [MarshalAs(UnmanagedType.U1)] bool PlaybackRate)
        {
            volume_ = Volume;
            pitch_ = Pitch;
            playbackrate_ = PlaybackRate;
        }

        public bool Volume
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return volume_;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            private set
            {
                volume_ = value;
            }
        }

        public bool Pitch
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return pitch_;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            private set
            {
                pitch_ = value;
            }
        }

        public bool PlaybackRate
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return playbackrate_;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            private set
            {
                playbackrate_ = value;
            }
        }

        bool volume_;
        bool pitch_;
        bool playbackrate_;
    }
    #endregion
}

/*
 * Applies automatic level control to 16-bit PCM buffers through the IPP G.169 ALC routines.
 * Threshold, target and gain are kept in fields and pushed to the native state whenever that state
 * exists. The state is allocated on the first Apply and freed on Dispose. Each Apply returns a new
 * buffer with the same byte length as its input.
 */
namespace GarriTor.Wave
{
	public class AutomaticGainControl : global::System.IDisposable
	{
		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		private float _thresholdLevel;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		private float _targetLevel;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		private float _gainLevel;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		private bool isInitialized;

		/// <summary>
		/// IPP ALC state; null until the first Apply and again after ReleaseMemory, with
		/// isInitialized tracking which case holds.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		private unsafe sbyte* pALCMem;

		/// <summary>Initializes a new instance of the <see cref="GarriTor.Wave.AutomaticGainControl" />.</summary>
		public unsafe AutomaticGainControl()
		{
			this.pALCMem = null;
			this.isInitialized = false;
			// These defaults are only stored here; they reach IPP when Apply first creates the
			// state.
			this._thresholdLevel = 6;
			this._targetLevel = 6;
			this._gainLevel = 15;
			global::GarriTor.DelegateInvocation.Invoke();
		}

		/// <summary>Releases unmanaged and - optionally - managed resources</summary>
		private unsafe void ReleaseMemory()
		{
			// The isInitialized check makes a second ReleaseMemory, or one before any Apply, do
			// nothing.
			if ((this.isInitialized))
			{
				NativeMethods.ippsFree(this.pALCMem);
				this.pALCMem = null;
				this.isInitialized = false;
			}
		}

		/// <summary>Gets or sets the threshold level.</summary>
		/// <value>The threshold level.</value>
		public unsafe float ThresholdLevel
		{
			get
			{
				return this._thresholdLevel;
			}
			set
			{
				this._thresholdLevel = value;

				if ((this.isInitialized))
				{
					// IPP sets target and threshold in a single call, so the stored target is
					// passed alongside the new threshold.
					NativeMethods.ippsALCSetLevel_G169_16s(this._targetLevel, value, this.pALCMem);
				}
			}
		}

		/// <summary>Gets or sets the target level.</summary>
		/// <value>The target level.</value>
		public unsafe float TargetLevel
		{
			get
			{
				return this._targetLevel;
			}
			set
			{
				this._targetLevel = value;

				if ((this.isInitialized))
				{
					NativeMethods.ippsALCSetLevel_G169_16s(value, this._thresholdLevel, this.pALCMem);
				}
			}
		}

		/// <summary>Gets or sets the gain level.</summary>
		/// <value>The gain level.</value>
		public unsafe float GainLevel
		{
			get
			{
				return this._gainLevel;
			}
			set
			{
				this._gainLevel = value;

				if ((this.isInitialized))
				{
					NativeMethods.ippsALCSetGain_G169_16s(value, this.pALCMem);
				}
			}
		}

		/// <summary>Applies the ALC to specified MediaBuffer.</summary>
		/// <param name="inputBuffer">The input media buffer.</param>
		/// <returns>Media buffer contains the result of ALC.</returns>
		public unsafe global::GarriTor.MediaBuffer<byte> Apply(global::GarriTor.MediaBuffer<byte> inputBuffer)
		{
			// The output has the input's byte count. With an odd count the last byte is left zero:
			// 7 bytes give 3 samples, so 6 bytes are written and the seventh stays 0.
			global::GarriTor.MediaBuffer<byte> output = new GarriTor.MediaBuffer<byte>(new byte[inputBuffer.Buffer.Count]);
			int sampleCount;
			short* outputSamples;

			short* inputSamples = (short*)inputBuffer.Buffer.Pin().ToPointer();

			outputSamples = (short*)output.Buffer.Pin().ToPointer();

			// Two bytes per sample, so a 960-byte buffer gives 480 samples.
			sampleCount = inputBuffer.Buffer.Count / 2;
			if (!this.isInitialized)
			{
				// The IPP state is created on first use and handed the stored levels.
				this.pALCMem = NativeMethods.ippsALCInitAlloc_G169_16s();
				this.isInitialized = true;
				// With isInitialized already true, setting TargetLevel also sends the stored
				// threshold, because that setter passes both levels; setting GainLevel sends the
				// gain.
				this.TargetLevel = this._targetLevel;
				this.GainLevel = this._gainLevel;
			}
			NativeMethods.ippsALC_G169_16s(inputSamples, outputSamples, sampleCount, this.pALCMem);
			// Both buffers stay pinned until the native call has finished.
			inputBuffer.Buffer.Unpin();
			output.Buffer.Unpin();

			return output;
		}

		protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			// Only the disposing path frees the IPP state; a call with false does nothing.
			if (disposing)
			{
				this.ReleaseMemory();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			global::System.GC.SuppressFinalize(this);
		}
	}
}

using System;

namespace GarriTor.Wave
{
	/// <summary>
	/// Minimizes the effects of noise in an audio signal.
	/// </summary>
	/// <remarks>
	///  This class implements a noise detection and removal algorithm, which relies
	///  on estimating two key properties of the signal. First the power of 
	///  the signal is estimated for the current buffer. The signal power is a
	///  400 sample moving average of the absolute value of the most recent samples.
	///  While this value will be similar from buffer to buffer, differences in the
	///  signal will cause this value to fluctuate about a mean value.
	///  
	///  To determine if something other than noise is contained in the buffer, this 
	///  fluctuation or difference between the power of each buffer and the mean power
	///  of the signal is compared to a threshold, based on the specified noise reduction
	///  level. Then the buffer is marked as noise if the difference between the buffer's 
	///  power value and the mean power value is above the threshold.
	///  
	///  If the buffer is considered to be a noise sequence, the incoming data is 
	///  attenuated based on the specified attenuation level. At this point the 
	///  noise reduction class only attenuates the data and does not eliminate it. 
	///  so the output may cause a sound to be heard when the voice signal stops. 
	/// </remarks>
	public unsafe partial class NoiseReduction
		: global::System.IDisposable
	{
		#region (fields)
		int _sampleRate;
		NoiseMetric m_noiseMetric;
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		bool isInitialized;
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		NoiseAttenuationLevel _noiseAttenuation;
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		double fPower;
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		float fMean;
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		int iPresent;
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		sbyte* pNRDetectorState;
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		sbyte* pNRReductionState;
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		bool m_isDisposed;
		#endregion
		
		#region (private methods)
		void DisposeImpl()
		{
			if (!m_isDisposed)
			{
				Cleanup();
				m_isDisposed = true;
			}
		}
		
		void Cleanup()
		{
			if (isInitialized)
			{
				NativeMethods.ippsFree(pNRReductionState);
				NativeMethods.ippsFree(pNRDetectorState);
				this.pNRReductionState = null;
				this.pNRDetectorState = null;
			}
		}
		#endregion
		
		/// <summary>
		/// Gets or sets the sample rate of the input waveform in samples per second.
		/// </summary>
		/// <value>The value of Sample Rate property must be between 8 kHz and 32 kHz inclusive.</value>
		public int SampleRate
		{
			get
			{
				return this._sampleRate;
			}
			set
			{
				this._sampleRate = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the maximum amount of noise attenuation that the noise reduction
		/// element can perform on a noise signal.
		/// </summary>
		/// <value> AttenuationLevel property can be set to one of the following values:
		///     NoiseAttenuationLevel.None,
		///     NoiseAttenuationLevel.Low, 
		///     NoiseAttenuationLevel.MediumLow,
		///     NoiseAttenuationLevel.Normal, 
		///     NoiseAttenuationLevel.High, or
		///     NoiseAttenuationLevel.Automatic.</value>
		public NoiseAttenuationLevel AttenuationLevel
		{
			get
			{
				return this._noiseAttenuation;
			}
			set
			{
				this._noiseAttenuation = value;
				if (this.isInitialized)
				{
					IppsNRLevel level;
					switch (value)
					{
					case NoiseAttenuationLevel.None:
						level = IppsNRLevel.ippsNRLevelZero;
						break;
					case NoiseAttenuationLevel.Low:
						level = IppsNRLevel.ippsNRLevelOne;
						break;
					case NoiseAttenuationLevel.MediumLow:
						level = IppsNRLevel.ippsNRLevelTwo;
						break;
					case NoiseAttenuationLevel.Normal:
						level = IppsNRLevel.ippsNRLevelThree;
						break;
					case NoiseAttenuationLevel.High:
						level = IppsNRLevel.ippsNRLevelFour;
						break;
					case NoiseAttenuationLevel.Automatic:
					default:
						level = IppsNRLevel.ippsNRLevelAutomatic;
						break;
					}
					NativeMethods.ippsFilterNoiseLevel_EC_32f(level, this.pNRReductionState);
				}
			}
		}
		
		/// <summary>
		/// To determine how much the signal differs from the estimated noise level, a special metric
		/// is returned and stored in NoiseMetric object. Class user can analyse the metric using this
		/// strcuture. For debugging purpose.
		/// </summary>
		public NoiseMetric Metric
		{
			get
			{
				return this.m_noiseMetric;
			}
			set
			{
				this.m_noiseMetric = value;
			}
		}
		
		/// <summary>
		/// Attenuates signal based on the noise reduction properties.
		/// </summary>
		/// <param name="samples">The samples.</param>
		/// <returns>
		/// Filtered signal.
		/// </returns>
		public MediaBuffer<byte> Attenuate(MediaBuffer<byte> samples)
		{
			MediaBuffer<byte> result = new MediaBuffer<byte>(new byte[samples.Buffer.Count]);
			short* pSrc, pDst;
			pSrc = (short*)samples.Buffer.Pin().ToPointer();
			pDst = (short*)result.Buffer.Pin().ToPointer();
			System.Int32 len = samples.Buffer.Count / sizeof(short);
			for (short* pInput = pSrc, pDestination = pDst,
						pEnd = pInput + len;
						pInput < pEnd;
						pInput += 16, pDestination += 16)
			{
				this.ChunkedAttenuation(pInput, (int)Math.Min(16, pEnd - pInput), pDestination);
			}
			samples.Buffer.Unpin();
			result.Buffer.Unpin();
			return result;
		}
		
		/// <summary>
		/// Attenuates the inplace.
		/// </summary>
		/// <param name="samples">The samples.</param>
		public void AttenuateInplace(MediaBuffer<byte> samples)
		{
			short* pInput;
			pInput = (short*)samples.Buffer.Pin().ToPointer();
			System.Int32 len = samples.Buffer.Count / sizeof(short);
			this.m_noiseMetric.NoiseLine = string.Empty;
			for (short* pCurrent = pInput,
					pEnd = pInput + len;
					pCurrent < pEnd;
					pCurrent += 16)
			{
				this.ChunkedAttenuation(pCurrent, (int)Math.Min(16, pEnd - pCurrent), pCurrent);
			}
			samples.Buffer.Unpin();
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="NoiseReduction"/> class.
		/// </summary>
		public NoiseReduction()
		{
			this.fPower = 0;
			this.fMean = 0;
			this.iPresent = 0;
			this.pNRDetectorState = null;
			this.pNRReductionState = null;
			this.m_isDisposed = false;
			this.m_noiseMetric = new NoiseMetric();
			this.isInitialized = false;
			this._sampleRate = 8000;
			this.AttenuationLevel = NoiseAttenuationLevel.Normal;
			DelegateInvocation.Invoke();
		}
		
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		IppsNRLevel Translate(NoiseAttenuationLevel level)
		{
			switch (level)
			{
			case NoiseAttenuationLevel.None:
				return IppsNRLevel.ippsNRLevelZero;
			case NoiseAttenuationLevel.Low:
				return IppsNRLevel.ippsNRLevelOne;
			case NoiseAttenuationLevel.MediumLow:
				return IppsNRLevel.ippsNRLevelTwo;
			case NoiseAttenuationLevel.Normal:
				return IppsNRLevel.ippsNRLevelThree;
			case NoiseAttenuationLevel.High:
				return IppsNRLevel.ippsNRLevelFour;
			case NoiseAttenuationLevel.Automatic:
				return IppsNRLevel.ippsNRLevelAutomatic;
			default:
				return IppsNRLevel.ippsNRLevelAutomatic;
			}
		}
		#region IDisposable (template)
		
		/// <summary>
		/// Releases unmanaged and - optionally - managed resources
		/// </summary>
		/// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
		[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.DisposeImpl();
			}
			else
			{
				Cleanup();
			}
		}
		
		/// <summary>
		/// Releases unmanaged and managed resources
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			
			// This object will be cleaned up by the Dispose method. 
			// Therefore, you should call GC.SupressFinalize to 
			// take this object off the finalization queue 
			// and prevent finalization code for this object 
			// from executing a second time.
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}

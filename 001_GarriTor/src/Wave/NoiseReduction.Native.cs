using System;

namespace GarriTor.Wave
{
	public unsafe partial class NoiseReduction
	{
		// A chunk is noise when its power lies below the mean power by more than this share of the mean;
		// indexed by IppsNRLevel, so higher levels mark more chunks as noise.
		static readonly double[] thresholds = { 0.8, 0.7, 0.6, 0.5, 0.4, 0.5 };

		/// <summary>
		/// Attenuates count samples if they are noise; input and output may be the same.
		/// </summary>
		void ChunkedAttenuation(short* input, int count, short* output)
		{
			if (!this.isInitialized)
			{
				this.pNRReductionState = NativeMethods.ippsFilterNoiseInitAlloc_EC_32f();
				this.isInitialized = true;
				this.AttenuationLevel = this._noiseAttenuation;
			}
			float* chunk = stackalloc float[count];
			for (int i = 0; i < count; i++)
			{
				chunk[i] = input[i];
				// The power: a moving average of |x| over about 400 samples (exponential).
				this.fPower += (Math.Abs(chunk[i]) - this.fPower) / 400;
			}
			// The mean power follows the power over about 500 chunks (8000 samples).
			this.iPresent = Math.Min(this.iPresent + 1, 500);
			this.fMean += (float)(this.fPower - this.fMean) / this.iPresent;
			// How far the chunk's power lies below the mean.
			double offset = this.fMean - this.fPower;
			bool noise = offset > this.fMean * thresholds[(int)this.Translate(this._noiseAttenuation)];
			if (noise)
			{
				NativeMethods.ippsFilterNoise_EC_32f(chunk, chunk, count, this.pNRReductionState);
			}
			for (int i = 0; i < count; i++)
			{
				output[i] = (short)Math.Round(chunk[i]);
			}
			this.m_noiseMetric.NoiseDetected = noise;
			this.m_noiseMetric.MeanOffset = offset;
			this.m_noiseMetric.AveragePower = this.fPower;
			// One mark per chunk: N for noise, - for signal.
			this.m_noiseMetric.NoiseLine += noise ? "N" : "-";
		}
	}
}

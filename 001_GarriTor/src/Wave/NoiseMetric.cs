/*
 * Holds the result of a noise measurement: whether noise was found, the mean offset, the average
 * power and a noise line. ToString formats the first three as text.
 */
using System;
using System.Runtime.InteropServices;

namespace GarriTor.Wave
{
    #region NoiseMetric

    public class NoiseMetric
    {
        bool noiseDetected;
        double  meanOffset;
        double averagePower;
        string noiseLine;

        public bool NoiseDetected
        {
            // MarshalAs U1 makes the flag cross to and from native code as a single byte.
            [return: MarshalAs(UnmanagedType.U1)]
            get => noiseDetected;
            [param: MarshalAs(UnmanagedType.U1)]
            set => noiseDetected = value;
        }

        public double MeanOffset { get => meanOffset; set => meanOffset = value; }

        public double AveragePower { get => averagePower; set => averagePower = value; }

        public string NoiseLine { get => noiseLine; set => noiseLine = value; }

        public override string ToString()
        {
            ValueType noiseDetected, meanOffset, power;
            noiseDetected = this.noiseDetected;
            meanOffset = this.meanOffset;
            power = this.averagePower;
            // Example output: "Noise present: True, Mean 0.5, Power 2"; NoiseLine is not included.
            return String.Format("Noise present: {0}, Mean {1}, Power {2}", noiseDetected, meanOffset, power);
        }
    }
    #endregion
}

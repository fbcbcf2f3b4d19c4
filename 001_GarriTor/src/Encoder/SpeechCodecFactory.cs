/*
 * Hands out two static lock objects, one for decoder initialization and one for encoder
 * initialization, so locking one never blocks the other.
 */
using GarriTor.Helpers;
using System;
using System.Collections.Concurrent;
using System.Text;

namespace GarriTor.Encoder
{
	internal class SpeechCodecFactory
	{
		private static object decoderInitSyncObject = new object();
		private static object encoderInitSyncObject = new object();

		internal static Object GetDecoderSync()
		{
			return decoderInitSyncObject;
		}

		internal static Object GetEncoderSync()
		{
			return encoderInitSyncObject;
		}
	}
}

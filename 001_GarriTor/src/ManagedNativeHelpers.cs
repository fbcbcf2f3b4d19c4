/*
 * Declares an empty internal class, with warning 1591 for undocumented public members turned off.
 */
#pragma warning disable 1591

namespace GarriTor
{
	internal class ManagedNativeHelpers
	{
	}
}

#pragma warning restore 1591

namespace GarriTor
{
    public partial class VideoStabilization
    {
        /// <summary>
        /// Frees the three transforms with the sizes they were allocated with.
        /// </summary>
        private unsafe void DisposeNativeObjects()
        {
            NativeMethods.Delete(stabilizer, 24);
            NativeMethods.Delete(inputColorConverter, 44);
            NativeMethods.Delete(outputColorConverter, 44);
            stabilizer = null;
            inputColorConverter = outputColorConverter = null;
        }
    }
}

namespace GarriTor
{
    public partial class VideoStabilization
    {
        /// <summary>
        /// Frees the three transforms with the sizes they were allocated with.
        /// </summary>
        private unsafe void DisposeNativeObjects()
        {
            if (stabilizer != null)
                NativeHeap.Delete(stabilizer, 24);
            if (inputColorConverter != null)
                NativeHeap.Delete(inputColorConverter, 44);
            if (outputColorConverter != null)
                NativeHeap.Delete(outputColorConverter, 44);
            stabilizer = null;
            inputColorConverter = outputColorConverter = null;
        }
    }
}

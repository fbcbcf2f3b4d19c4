namespace GarriTor
{
    /// <summary>
    /// Base of the picture transforms.
    /// </summary>
    public abstract class ATransformProcessor
    {
        public virtual void Dispose()
        {
        }
    }
}

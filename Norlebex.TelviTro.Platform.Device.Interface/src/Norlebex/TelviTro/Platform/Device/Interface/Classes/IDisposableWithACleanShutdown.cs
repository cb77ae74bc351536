namespace Norlebex.TelviTro.Platform.Device.Interface.Classes
{
    /// <summary>
    /// A disposable class with a public method made to be called explicitely instead of Dispose if instance 
    /// life cycle needs more specific steps than simply invoking the Dispose method
    /// </summary>
    public interface IDisposableWithACleanShutdown
    {
        /// <summary>
        /// Call this in place of Dispose when shutdown needs more steps than Dispose performs.
        /// </summary>
        void DisposeWithACleanShutdown();
    }
}

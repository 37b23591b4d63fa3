using System;

namespace ObsaVio.DevicePlugin
{
    /// <summary>
    /// View model of a file system (volume) on a device.
    /// </summary>
    public interface IFileSystemViewModel : IComparable<IFileSystemViewModel>
    {
        string Label { get; }

        /// <summary>
        /// Returns an int status rather than throwing, so callers must check the result.
        /// </summary>
        int LockAndDismountVolume();
    }
}

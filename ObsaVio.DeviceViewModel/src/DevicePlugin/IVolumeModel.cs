namespace ObsaVio.DevicePlugin
{
    /// <summary>
    /// Model of a volume (file system) on a device.
    /// </summary>
    public interface IVolumeModel
    {
        /// <summary>
        /// The volume's label as text; this model offers no setter.
        /// </summary>
        string Label { get; }

        /// <summary>
        /// Locks and dismounts the volume; returns 0 on success or an error code (30: the volume is busy).
        /// </summary>
        int LockAndDismountVolume();
    }
}

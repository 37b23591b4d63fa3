namespace ObsaVio.DevicePlugin
{
    /// <summary>
    /// Model of an attached physical device, as the program hands it to a plug-in's factory.
    /// </summary>
    public interface IDeviceModel
    {
        string DeviceUniqueID { get; }

        string SerialNumber { get; }

        string ProductID { get; }

        /// <summary>
        /// Unsigned 64-bit, so a capacity is never negative.
        /// </summary>
        ulong Capacity { get; }
    }
}

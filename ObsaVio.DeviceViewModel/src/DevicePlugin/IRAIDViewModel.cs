namespace ObsaVio.DevicePlugin
{
    /// <summary>
    /// A RAID management option (status or configuration).
    /// </summary>
    public interface IRAIDViewModel
    {
        /// <summary>
        /// The same refresh entry point as IDeviceCapability.UpdateViewModel, here for a RAID
        /// option.
        /// </summary>
        void UpdateViewModel();
    }
}

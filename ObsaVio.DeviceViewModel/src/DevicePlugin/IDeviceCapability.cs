namespace ObsaVio.DevicePlugin
{
    /// <summary>
    /// A capability (page) of a device: security, utility or information.
    /// </summary>
    public interface IDeviceCapability
    {
        /// <summary>
        /// Kind holds a group flag, Security or Utility, alongside its own bit.
        /// </summary>
        DeviceCapabilityKind Kind { get; }

        bool IsEnabled { get; }

        bool IsVisible { get; }

        void UpdateViewModel();
    }
}

namespace ObsaVio.DevicePlugin
{
    /// <summary>
    /// A plug-in's export "DeviceViewModelFactory", picked by its VID and PID metadata.
    /// </summary>
    public interface IDeviceViewModelFactory
    {
        /// <summary>
        /// Called with the program's device model; the returned view model is what the program
        /// shows.
        /// </summary>
        IDeviceViewModel CreateDeviceViewModel(IDeviceModel model);
    }
}

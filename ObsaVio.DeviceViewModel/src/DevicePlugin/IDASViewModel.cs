namespace ObsaVio.DevicePlugin
{
    /// <summary>
    /// View model of a direct attached storage device, with the program's data model.
    /// </summary>
    public interface IDASViewModel : IDeviceViewModel
    {
        /// <summary>
        /// Settable, so the program can attach its data model after creation.
        /// </summary>
        IAppDataModel AppDataModel { get; set; }
    }
}

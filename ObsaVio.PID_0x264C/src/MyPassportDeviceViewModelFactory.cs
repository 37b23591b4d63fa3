/*
 * Exports, through MEF, a device view model factory tagged with VID 1058, PID 264C and model
 * metadata; it wraps the given device model in a MyPassportViewModel.
 */
using System.ComponentModel.Composition;

using ObsaVio.DevicePlugin;

namespace ObsaVio.PID_0x264C
{
    [Export("DeviceViewModelFactory", typeof(IDeviceViewModelFactory))]
    [ExportMetadata("VID", "1058")]
    [ExportMetadata("PID", "264C")]
    [ExportMetadata("Model", "WD My Passport 264C USB Device")]
    public class MyPassportDeviceViewModelFactory : IDeviceViewModelFactory
    {
        #region Public Methods

        public IDeviceViewModel CreateDeviceViewModel(IDeviceModel model)
        {
            // Each call builds a new view model; nothing is cached or shared between calls.
            return new MyPassportViewModel(model);
        }

        #endregion
    }
}

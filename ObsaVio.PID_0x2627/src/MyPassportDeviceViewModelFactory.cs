/*
 * Wraps a device model in a MyPassportViewModel through a factory exported to MEF under the
 * contract name DeviceViewModelFactory.
 */
using ObsaVio.DevicePlugin;

using System.ComponentModel.Composition;

namespace ObsaVio.PID_0x2627
{
    /// <summary>
    /// The VID, PID and Model metadata values are exported as strings, not numbers.
    /// </summary>
    [Export("DeviceViewModelFactory", typeof(IDeviceViewModelFactory))]
    [ExportMetadata("VID", "1058")]
    [ExportMetadata("PID", "2627")]
    [ExportMetadata("Model", "WD My Passport 2627 USB Device")]
    public class MyPassportDeviceViewModelFactory : IDeviceViewModelFactory
    {
        public IDeviceViewModel CreateDeviceViewModel(IDeviceModel model)
        {
            return new MyPassportViewModel(model);
        }
    }
}

/*
 * Exposes a factory through MEF that wraps a device model in a MyPassportViewModel; the export
 * carries vendor, product and model strings as metadata.
 */
using System.ComponentModel.Composition;
using ObsaVio.DevicePlugin;

using ObsaVio.DeviceViewModel;
using System.Resources;
using System.Windows;

namespace ObsaVio.PID_0x264B
{
    [Export("DeviceViewModelFactory", typeof(IDeviceViewModelFactory))]
    [ExportMetadata("VID", "1058")]
    [ExportMetadata("PID", "264B")]
    [ExportMetadata("Model", "WD My Passport 264B USB Device")]
    public class MyPassportDeviceViewModelFactory : IDeviceViewModelFactory
    {
        public IDeviceViewModel CreateDeviceViewModel(IDeviceModel model)
        {
            // Each call builds a new view model, so instances are not cached or shared between
            // callers.
            return new MyPassportViewModel(model);
        }
    }
}

/*
 * Supplies a fixed display name and device images for a view model that otherwise keeps the
 * behavior of DASViewModelBase, to which it passes the device model unchanged.
 */
using System;

using ObsaVio.DevicePlugin;
using ObsaVio.DeviceViewModel;

namespace ObsaVio.PID_0x264B
{
    public class MyPassportViewModel : DASViewModelBase
    {
        public MyPassportViewModel(IDeviceModel model) : base(model)
        {

        }
        public override string DeviceName
        {
            get
            {
                // Returns the same constant for every instance, whatever the model holds.
                return "GENERIC_DEVICE_EASYSTORE";
            }
        }

        /// <summary>
        /// All three image properties return one pack URI to a resource in the PID_0x264B assembly,
        /// so every view shows the same picture; each get allocates a new Uri.
        /// </summary>
        public override Uri DeviceImageFrontFacing
        {
            get { return new Uri("pack://application:,,,/PID_0x264B;component/Resources/easystore_144x144.png", UriKind.Absolute); }
        }

        public override Uri DeviceImage
        {
            get { return new Uri("pack://application:,,,/PID_0x264B;component/Resources/easystore_144x144.png", UriKind.Absolute); }
        }

        public override Uri SelectedDeviceImage
        {
            get { return new Uri("pack://application:,,,/PID_0x264B;component/Resources/easystore_144x144.png", UriKind.Absolute); }
        }

    }
}

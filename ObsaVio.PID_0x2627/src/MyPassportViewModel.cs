/*
 * Supplies a view model for one device model by passing it to DASViewModelBase and overriding only
 * the name and three image properties with fixed values.
 */
using System;

using ObsaVio.DevicePlugin;
using ObsaVio.DeviceViewModel;

namespace ObsaVio.PID_0x2627
{
    public class MyPassportViewModel : DASViewModelBase
    {
        public MyPassportViewModel(IDeviceModel model) : base(model)
        { 
        }

        /// <summary>
        /// Returns a constant string; nothing here is read from the model.
        /// </summary>
        public override string DeviceName
        {
            get
            {
                return "GENERIC_DEVICE_MYPASSPORT";
            }
        }

        /// <summary>
        /// Each image getter builds a new absolute WPF pack URI on every call, and all three point
        /// to the same resource.
        /// </summary>
        public override Uri DeviceImageFrontFacing
        {
            get
            {
                return new Uri("pack://application:,,,/PID_0x2627;component/Resources/Avengers.png", UriKind.Absolute);
            }
        }

        public override Uri DeviceImage
        {
            get
            {
                return new Uri("pack://application:,,,/PID_0x2627;component/Resources/Avengers.png", UriKind.Absolute);
            }
        }

        public override Uri SelectedDeviceImage
        {
            get
            {
                return new Uri("pack://application:,,,/PID_0x2627;component/Resources/Avengers.png", UriKind.Absolute);
            }
        }
    }
}

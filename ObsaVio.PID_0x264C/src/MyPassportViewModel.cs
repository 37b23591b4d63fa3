/*
 * Specializes DASViewModelBase for this device by passing the device model straight to the base
 * constructor and overriding only the display name and the three image properties.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using ObsaVio.DeviceViewModel;
using ObsaVio.DevicePlugin;

namespace ObsaVio.PID_0x264C
{
    public class MyPassportViewModel : DASViewModelBase
    {
        #region Public Constructors

        public MyPassportViewModel(IDeviceModel model) : base(model)
        {
        }

        #endregion

        #region Public Properties

        #region Overrides
        public override string DeviceName
        {
            get
            {
                // A constant string that does not depend on the model, so every instance reports
                // the same name.
                return "GENERIC_DEVICE_EASYSTORE";
            }
        }

        public override Uri DeviceImageFrontFacing
        {
            get
            {
                // Each get builds a new absolute pack URI; the front-facing, list and selected
                // images all point to the same 144x144 resource in the PID_0x264C assembly.
                return new Uri("pack://application:,,,/PID_0x264C;component/Resources/easystore_144x144.png", UriKind.Absolute);
            }
        }

        public override Uri DeviceImage
        {
            get
            {
                return new Uri("pack://application:,,,/PID_0x264C;component/Resources/easystore_144x144.png", UriKind.Absolute);
            }
        }

        public override Uri SelectedDeviceImage
        {
            get
            {
                return new Uri("pack://application:,,,/PID_0x264C;component/Resources/easystore_144x144.png", UriKind.Absolute);
            }
        }
        #endregion

        #endregion
    }
}

/*
 * A security capability page that appears only when the drive is locked out: enabled and visible
 * both follow IsLockedOut alone. Its tab name comes from the locale string table and it has no
 * image.
 */
using System;
using LormeVia;
using ObsaVio.DevicePlugin;

namespace ObsaVio.DeviceViewModel
{
    /// <summary>
    /// Shown when too many wrong passwords have locked the drive out.
    /// </summary>
    public class DASDriveLockedOutViewModel : DeviceCapabilityBase
    {
        public DASDriveLockedOutViewModel(IDeviceViewModel model) : base(model) { }

        #region IDeviceCapability Interface
        public override string CapabilityName
        {
            get { return LocaleMgr.Instance.LookupString("LOCKED_OUT_tab"); }
        }

        public override Uri CapabilityImage
        {
            get { return null; }
        }

        public override DeviceCapabilityKind Kind
        {
            get { return DeviceCapabilityKind.Security; }
        }

        public override bool IsEnabled
        {
            get { return Model.ApolloDeviceModel.IsLockedOut; }
        }

        public override bool IsVisible
        {
            get { return Model.ApolloDeviceModel.IsLockedOut; }
            // Assignments are ignored. Visibility changes only through the drive model, and the
            // base UpdateViewModel tells bindings to re-read it.
            set { }
        }
        #endregion
    }
}

/*
 * A security capability page for unlocking a locked drive, enabled and visible only while the
 * drive is locked and not locked out. Once IsLockedOut turns true, this page hides and the
 * locked-out page, which follows IsLockedOut alone, is shown in its place.
 */
using System;
using LormeVia;
using ObsaVio.DevicePlugin;

namespace ObsaVio.DeviceViewModel
{
    /// <summary>
    /// Unlocks a locked drive with its password.
    /// </summary>
    public class DASUnlockViewModel : DeviceCapabilityBase
    {
        public DASUnlockViewModel(IDeviceViewModel model) : base(model) { }

        #region IDeviceCapability Interface
        public override string CapabilityName
        {
            get { return LocaleMgr.Instance.LookupString("UNLOCK_tab"); }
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
            get { return Model.ApolloDeviceModel.IsLocked && !Model.ApolloDeviceModel.IsLockedOut; }
        }

        public override bool IsVisible
        {
            get { return Model.ApolloDeviceModel.IsLocked && !Model.ApolloDeviceModel.IsLockedOut; }
            // Assignments are ignored.
            set { }
        }
        #endregion
    }
}

/*
 * A security capability page for changing or removing the password, offered only when security is
 * set, the drive is unlocked and its security is not mismatched. It always reports itself visible,
 * takes its tab name from the locale string table and has no image, so the base class's selected
 * image is null too.
 */
using System;
using LormeVia;
using ObsaVio.DevicePlugin;

namespace ObsaVio.DeviceViewModel
{
    /// <summary>
    /// Changes or removes the password of a drive whose security is set.
    /// </summary>
    public class DASChangeSecurityViewModel : DeviceCapabilityBase
    {
        public DASChangeSecurityViewModel(IDeviceViewModel model) : base(model) { }

        #region IDeviceCapability Interface
        public override string CapabilityName
        {
            get { return LocaleMgr.Instance.LookupString("CHANGE_SECURITY_tab"); }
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
            get { return Model.ApolloDeviceModel.IsSecuritySet && !Model.ApolloDeviceModel.IsLocked && !Model.ApolloDeviceModel.IsSecurityMismatched; }
        }

        public override bool IsVisible
        {
            get { return true; }
            set { }
        }
        #endregion
    }
}

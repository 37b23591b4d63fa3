/*
 * A security capability page for the drive's security settings, enabled only while the drive is
 * not locked and always reported visible. Its tab name comes from the locale string table and it
 * has no image.
 */
using System;
using LormeVia;
using ObsaVio.DevicePlugin;

namespace ObsaVio.DeviceViewModel
{
    /// <summary>
    /// Security settings of an encrypted drive.
    /// </summary>
    public class DASSecurityViewModel : DeviceCapabilityBase
    {
        public DASSecurityViewModel(IDeviceViewModel model) : base(model) { }

        #region IDeviceCapability Interface
        public override string CapabilityName
        {
            get { return LocaleMgr.Instance.LookupString("SECURITY_tab"); }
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
            // Unlike the other security pages, this rule ignores whether security is set, so the
            // page is also enabled on an unlocked drive that has no password.
            get { return !Model.ApolloDeviceModel.IsLocked; }
        }

        public override bool IsVisible
        {
            get { return true; }
            set { }
        }
        #endregion
    }
}

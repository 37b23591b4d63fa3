/*
 * A security capability page shown only when the drive's security is mismatched: enabled and
 * visible both follow IsSecurityMismatched alone. The change-security page requires that flag to
 * be false, so the two pages are never enabled at the same time. Its tab name comes from the
 * locale string table and it has no image.
 */
using System;
using LormeVia;
using ObsaVio.DevicePlugin;

namespace ObsaVio.DeviceViewModel
{
    /// <summary>
    /// Shown when the drives of a RAID device have mismatched security.
    /// </summary>
    public class DASDriveMismatchedViewModel : DeviceCapabilityBase
    {
        public DASDriveMismatchedViewModel(IDeviceViewModel model) : base(model) { }

        #region IDeviceCapability Interface
        public override string CapabilityName
        {
            get { return LocaleMgr.Instance.LookupString("DRIVE_MISMATCHED_tab"); }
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
            get { return Model.ApolloDeviceModel.IsSecurityMismatched; }
        }

        public override bool IsVisible
        {
            get { return Model.ApolloDeviceModel.IsSecurityMismatched; }
            set { }
        }
        #endregion
    }
}

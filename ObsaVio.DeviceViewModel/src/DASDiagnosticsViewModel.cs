/*
 * A utility capability page for drive diagnostics, enabled whenever the drive is not locked and
 * always reported visible. Its tab name comes from the locale string table and it has no image.
 */
using System;
using LormeVia;
using ObsaVio.DevicePlugin;

namespace ObsaVio.DeviceViewModel
{
    /// <summary>
    /// Drive diagnostics.
    /// </summary>
    public class DASDiagnosticsViewModel : DeviceCapabilityBase
    {
        public DASDiagnosticsViewModel(IDeviceViewModel model) : base(model) { }

        #region IDeviceCapability Interface
        public override string CapabilityName
        {
            get { return LocaleMgr.Instance.LookupString("DIAGNOSTICS_tab"); }
        }

        public override Uri CapabilityImage
        {
            get { return null; }
        }

        public override DeviceCapabilityKind Kind
        {
            get { return DeviceCapabilityKind.Utility; }
        }

        public override bool IsEnabled
        {
            get { return !Model.ApolloDeviceModel.IsLocked; }
        }

        public override bool IsVisible
        {
            get { return true; }
            // Assignments are ignored, so this setter cannot hide the page.
            set { }
        }
        #endregion
    }
}

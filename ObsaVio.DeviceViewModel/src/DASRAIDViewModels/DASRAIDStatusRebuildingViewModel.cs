namespace ObsaVio.DeviceViewModel.DASRAIDViewModels
{
    using DevicePlugin;

    using MVVM;
    
    ///============================================================================
    /// <summary>
    /// DASRAIDStatusRebuildingViewModel class definition
    /// Provides View Model support for RAID rebuilding status.
    /// </summary>
    ///============================================================================
    public class DASRAIDStatusRebuildingViewModel : DASRAIDStatusViewModelBase
    {
        #region Constructor

        /// <summary>
        /// Same construction as the other status view models; this class alone adds rebuild
        /// progress on top of the base.
        /// </summary>
        public DASRAIDStatusRebuildingViewModel(IDASViewModel model, IRAIDViewModel viewmodel)
            : base(model, viewmodel)
        {}

        #endregion

        #region Commands
        #region Rebuilding
        /// <summary>
        /// Gets the rebuild percentage value.
        /// </summary>
        /// <value>
        /// The rebuild percentage value.
        /// </value>
        public byte RebuildPercentage
        {
            // Read from the device model on every get, and this property raises no change
            // notification itself. A byte allows 0 to 255, and nothing here limits it to 100.
            get {return DeviceViewModel.InterlakenDeviceModel.RebuildPercentage;}
        }
        #endregion
        #endregion
    }
}

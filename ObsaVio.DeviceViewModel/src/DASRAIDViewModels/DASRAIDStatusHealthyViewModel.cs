namespace ObsaVio.DeviceViewModel.DASRAIDViewModels
{
    using DevicePlugin;
    using MVVM;
    using WDUtilities;

    ///============================================================================
    /// <summary>
    /// DASRAIDStatusHealthyViewModel class definition
    /// Provides View Model support for RAID Healthy constituent drives.
    /// </summary>
    ///============================================================================
    public class DASRAIDStatusHealthyViewModel : DASRAIDStatusViewModelBase
    {
        #region Constructor

        /// <summary>
        /// Pure pass-through to the base; only the type identifies the healthy status, so common
        /// logic should go into DASRAIDStatusViewModelBase.
        /// </summary>
        public DASRAIDStatusHealthyViewModel(IDASViewModel model, IRAIDViewModel viewmodel)
            : base(model, viewmodel)
        {}
        #endregion
   }
}

namespace ObsaVio.DeviceViewModel.DASRAIDViewModels
{
    using DevicePlugin;

    using MVVM;
    
    ///============================================================================
    /// <summary>
    /// DASRAIDStatusMixedViewModel class definition
    /// Provides View Model support for the RAID status - Mixed
    /// </summary>
    ///============================================================================
    public class DASRAIDStatusMixedViewModel : DASRAIDStatusViewModelBase
    {
        #region Constructor

        /// <summary>
        /// Adds nothing to DASRAIDStatusViewModelBase. All members come from the base, built from
        /// the same model and RAID view model.
        /// </summary>
        public DASRAIDStatusMixedViewModel(IDASViewModel model, IRAIDViewModel viewmodel)
            : base(model, viewmodel)
        {}

        #endregion
    }
}

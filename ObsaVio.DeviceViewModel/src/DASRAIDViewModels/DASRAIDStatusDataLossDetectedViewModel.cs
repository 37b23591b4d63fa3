namespace ObsaVio.DeviceViewModel.DASRAIDViewModels
{
    using DevicePlugin;

    using MVVM;
    
    ///============================================================================
    /// <summary>
    /// DASRAIDStatusDataLossDetectedViewModel class definition
    /// Provides View Model support for the RAID status - Data Loss Detected
    /// </summary>
    ///============================================================================
    public class DASRAIDStatusDataLossDetectedViewModel : DASRAIDStatusViewModelBase
    {
        #region Constructor

        /// <summary>
        /// Adds no members; only its type sets this status apart, so shared behaviour belongs in
        /// DASRAIDStatusViewModelBase rather than here.
        /// </summary>
        public DASRAIDStatusDataLossDetectedViewModel(IDASViewModel model, IRAIDViewModel viewmodel)
            : base(model, viewmodel)
        {}

        #endregion
    }
}

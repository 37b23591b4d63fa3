namespace ObsaVio.DeviceViewModel.DASRAIDViewModels
{
    using DevicePlugin;

    using MVVM;
    
    ///============================================================================
    /// <summary>
    /// DASRAIDStatusNotConfiguredViewModel class definition
    /// Provides View Model support for the RAID status - Not Configured
    /// </summary>
    ///============================================================================
    public class DASRAIDStatusNotConfiguredViewModel : DASRAIDStatusViewModelBase 
    {
        #region Constructor

        /// <summary>
        /// Forwards both arguments unchanged to the base; only the type distinguishes this status,
        /// so its behaviour comes from DASRAIDStatusViewModelBase.
        /// </summary>
        public DASRAIDStatusNotConfiguredViewModel(IDASViewModel model, IRAIDViewModel viewmodel)
            : base(model, viewmodel)
        {}

        #endregion
    }
}

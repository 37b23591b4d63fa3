namespace ObsaVio.DeviceViewModel.DASRAIDViewModels
{
    using DevicePlugin;

    using MVVM;
    
    ///============================================================================
    /// <summary>
    /// DASRAIDStatusInvalidViewModel class definition
    /// Provides View Model support for the RAID status - Invalid
    /// </summary>
    ///============================================================================
    public class DASRAIDStatusInvalidViewModel : DASRAIDStatusViewModelBase
    {
        #region Constructor

        /// <summary>
        /// Declares nothing beyond the constructor; its type alone marks the invalid status, and
        /// its behaviour is inherited from the base.
        /// </summary>
        public DASRAIDStatusInvalidViewModel(IDASViewModel model, IRAIDViewModel viewmodel)
            : base(model, viewmodel)
        {}

        #endregion
    }
}

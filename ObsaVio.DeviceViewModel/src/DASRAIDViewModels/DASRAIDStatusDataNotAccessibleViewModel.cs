namespace ObsaVio.DeviceViewModel.DASRAIDViewModels
{
    using DevicePlugin;

    using MVVM;
    
    ///============================================================================
    /// <summary>
    /// DASRAIDStatusDataNotAccessibleViewModel class definition
    /// Provides View Model support for the RAID status - Data Not Accessible
    /// </summary>
    ///============================================================================
    public class DASRAIDStatusDataNotAccessibleViewModel : DASRAIDStatusViewModelBase
    {
        #region Constructor

        /// <summary>
        /// Adds no members of its own; the type alone marks this status, and all state comes from
        /// DASRAIDStatusViewModelBase.
        /// </summary>
        public DASRAIDStatusDataNotAccessibleViewModel(IDASViewModel model, IRAIDViewModel viewmodel)
            : base(model, viewmodel)
        {}

        #endregion
    }
}

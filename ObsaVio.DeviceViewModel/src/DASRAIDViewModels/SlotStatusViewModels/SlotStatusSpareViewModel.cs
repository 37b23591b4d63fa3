namespace ObsaVio.DeviceViewModel.DASRAIDViewModels.SlotStatusViewModels
{
    using DevicePlugin;
    using MVVM;

    ///============================================================================
    /// <summary>
    /// SlotStatusSpareViewModel class definition
    /// Provides View Model support for RAID spare membership.
    /// </summary>
    ///============================================================================
    public class SlotStatusSpareViewModel : SlotStatusViewModelBase
    {
        #region Constructor

        /// <summary>
        /// Declares nothing beyond the constructor; the type alone marks a spare slot, and its
        /// state comes from the base.
        /// </summary>
        public SlotStatusSpareViewModel(IDASViewModel model, IRAIDViewModel viewmodel)
            : base(model, viewmodel)
        {}

        #endregion
    }
}

namespace ObsaVio.DeviceViewModel.DASRAIDViewModels.SlotStatusViewModels
{
    using DevicePlugin;
    using MVVM;

    ///============================================================================
    /// <summary>
    /// SlotStatusMissingViewModel class definition
    /// Provides View Model support for RAID missing membership.
    /// </summary>
    ///============================================================================
    public class SlotStatusMissingViewModel : SlotStatusViewModelBase
    {
        #region Constructor

        /// <summary>
        /// Declares nothing beyond the constructor; only its type identifies a missing member, and
        /// its state comes from the base.
        /// </summary>
        public SlotStatusMissingViewModel(IDASViewModel model, IRAIDViewModel viewmodel)
            : base(model, viewmodel)
        {}

        #endregion
    }
}

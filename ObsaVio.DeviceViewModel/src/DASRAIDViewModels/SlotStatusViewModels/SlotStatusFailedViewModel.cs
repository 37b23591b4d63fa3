namespace ObsaVio.DeviceViewModel.DASRAIDViewModels.SlotStatusViewModels
{
    using DevicePlugin;
    using MVVM;

    ///============================================================================
    /// <summary>
    /// SlotStatusFailedViewModel class definition
    /// Provides View Model support for RAID failed membership.
    /// </summary>
    ///============================================================================
    public class SlotStatusFailedViewModel : SlotStatusViewModelBase
    {
        #region Constructor

        /// <summary>
        /// Declares nothing beyond the constructor; only the type identifies this slot state, and
        /// its state comes from the base.
        /// </summary>
        public SlotStatusFailedViewModel(IDASViewModel model, IRAIDViewModel viewmodel)
            : base(model, viewmodel)
        {}

        #endregion
    }
}

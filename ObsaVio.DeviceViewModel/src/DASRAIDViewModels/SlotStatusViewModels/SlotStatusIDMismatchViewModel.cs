namespace ObsaVio.DeviceViewModel.DASRAIDViewModels.SlotStatusViewModels
{
    using DevicePlugin;
    using MVVM;

    ///============================================================================
    /// <summary>
    /// SlotStatusIDMismatchViewModel class definition
    /// Provides View Model support for RAID ID mismatch membership.
    /// </summary>
    ///============================================================================
    public class SlotStatusIDMismatchViewModel : SlotStatusViewModelBase
    {
        #region Constructor

        /// <summary>
        /// Pure pass-through constructor; the type alone distinguishes this slot state, and
        /// everything else is inherited from the base.
        /// </summary>
        public SlotStatusIDMismatchViewModel(IDASViewModel model, IRAIDViewModel viewmodel)
            : base(model, viewmodel)
        {}

        #endregion
    }
}

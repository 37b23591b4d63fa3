namespace ObsaVio.DeviceViewModel.DASRAIDViewModels.SlotStatusViewModels
{
    using DevicePlugin;
    using MVVM;

    ///============================================================================
    /// <summary>
    /// SlotStatusEmptyViewModel class definition
    /// Provides View Model support for an empty RAID slot.
    /// </summary>
    ///============================================================================
    public class SlotStatusEmptyViewModel : SlotStatusViewModelBase
    {
        #region Constructor

        /// <summary>
        /// Pure pass-through to the base; the type alone marks an empty slot, and its behaviour is
        /// inherited.
        /// </summary>
        public SlotStatusEmptyViewModel(IDASViewModel model, IRAIDViewModel viewmodel)
            : base(model, viewmodel)
        {}

        #endregion
    }
}

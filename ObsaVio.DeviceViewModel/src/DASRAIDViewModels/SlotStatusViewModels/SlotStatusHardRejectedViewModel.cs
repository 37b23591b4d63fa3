namespace ObsaVio.DeviceViewModel.DASRAIDViewModels.SlotStatusViewModels
{
    using DevicePlugin;
    using MVVM;

    ///============================================================================
    /// <summary>
    /// SlotStatusHardRejectedViewModel class definition
    /// Provides View Model support for RAID hard rejected membership.
    /// </summary>
    ///============================================================================
    public class SlotStatusHardRejectedViewModel : SlotStatusViewModelBase
    {
        #region Constructor

        /// <summary>
        /// Adds no members of its own; only its type marks hard rejection, so shared behaviour
        /// belongs in SlotStatusViewModelBase.
        /// </summary>
        public SlotStatusHardRejectedViewModel(IDASViewModel model, IRAIDViewModel viewmodel)
            : base(model, viewmodel)
        {}

        #endregion
    }
}

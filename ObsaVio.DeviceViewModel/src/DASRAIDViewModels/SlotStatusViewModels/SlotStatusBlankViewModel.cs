namespace ObsaVio.DeviceViewModel.DASRAIDViewModels.SlotStatusViewModels
{
    using DevicePlugin;
    using MVVM;

    ///============================================================================
    /// <summary>
    /// SlotStatusBlankViewModel class definition
    /// Provides View Model support for RAID slot status while the RAID has not been configured.
    /// </summary>
    ///============================================================================
    public class SlotStatusBlankViewModel : SlotStatusViewModelBase
    {
        #region Constructor

        /// <summary>
        /// Adds no members; only its type distinguishes this slot state, so shared behaviour
        /// belongs in SlotStatusViewModelBase.
        /// </summary>
        public SlotStatusBlankViewModel(IDASViewModel model, IRAIDViewModel viewmodel)
            : base(model, viewmodel)
        {}

        #endregion
    }
}

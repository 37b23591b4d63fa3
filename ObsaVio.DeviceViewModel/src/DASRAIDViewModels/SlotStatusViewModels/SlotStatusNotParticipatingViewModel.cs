namespace ObsaVio.DeviceViewModel.DASRAIDViewModels.SlotStatusViewModels
{
    using DevicePlugin;
    using MVVM;

    ///============================================================================
    /// <summary>
    /// SlotStatusNotParticipatingViewModel class definition
    /// Provides View Model support for RAID not participating membership.
    /// </summary>
    ///============================================================================
    public class SlotStatusNotParticipatingViewModel : SlotStatusViewModelBase
    {
        #region Constructor

        /// <summary>
        /// Forwards both arguments to the base; the type alone marks this slot state, so shared
        /// logic lives in SlotStatusViewModelBase.
        /// </summary>
        public SlotStatusNotParticipatingViewModel(IDASViewModel model, IRAIDViewModel viewmodel)
            : base(model, viewmodel)
        {}

        #endregion
    }
}

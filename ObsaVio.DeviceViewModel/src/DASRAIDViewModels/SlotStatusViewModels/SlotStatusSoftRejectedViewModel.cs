namespace ObsaVio.DeviceViewModel.DASRAIDViewModels.SlotStatusViewModels
{
    using DevicePlugin;
    using MVVM;

    ///============================================================================
    /// <summary>
    /// SlotStatusSoftRejectedViewModel class definition
    /// Provides View Model support for RAID soft rejected membership.
    /// </summary>
    ///============================================================================
    public class SlotStatusSoftRejectedViewModel : SlotStatusViewModelBase
    {
        #region Constructor

        /// <summary>
        /// Pure pass-through to the base; only the type distinguishes soft rejection, so common
        /// behaviour belongs in SlotStatusViewModelBase.
        /// </summary>
        public SlotStatusSoftRejectedViewModel(IDASViewModel model, IRAIDViewModel viewmodel)
            : base(model, viewmodel)
        {}

        #endregion
    }
}

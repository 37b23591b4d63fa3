namespace ObsaVio.DeviceViewModel.DASRAIDViewModels.SlotStatusViewModels
{
    using DevicePlugin;
    using MVVM;

    ///============================================================================
    /// <summary>
    /// SlotStatusGoodViewModel class definition
    /// Provides View Model support for RAID approved membership.
    /// </summary>
    ///============================================================================
    public class SlotStatusGoodViewModel : SlotStatusViewModelBase
    {
        #region Constructor

        /// <summary>
        /// Forwards both arguments unchanged; the type alone sets this slot state apart, and common
        /// logic lives in SlotStatusViewModelBase.
        /// </summary>
        public SlotStatusGoodViewModel(IDASViewModel model, IRAIDViewModel viewmodel)
            : base(model, viewmodel)
        {}

        #endregion
    }
}

namespace ObsaVio.DeviceViewModel.DASRAIDViewModels.SlotStatusViewModels
{
    using DevicePlugin;
    using MVVM;

    ///============================================================================
    /// <summary>
    /// SlotStatusRebuildingViewModel class definition
    /// Provides View Model support for RAID rebuilding membership.
    /// </summary>
    ///============================================================================
    public class SlotStatusRebuildingViewModel : SlotStatusViewModelBase
    {
        #region Constructor

        /// <summary>
        /// Adds no members; only its type marks a rebuilding slot, and its behaviour is inherited
        /// from SlotStatusViewModelBase.
        /// </summary>
        public SlotStatusRebuildingViewModel(IDASViewModel model, IRAIDViewModel viewmodel)
            : base(model, viewmodel)
        {}

        #endregion
    }
}

namespace ObsaVio.DeviceViewModel.DASRAIDViewModels
{
    using DevicePlugin;
    using MVVM;
    using WDUtilities;

    ///============================================================================
    /// <summary>
    /// DASRAIDStatusViewModelBase class definition
    /// Provides View Model support for providing shared functions among raid status view model.
    /// </summary>
    ///============================================================================
    public class DASRAIDStatusViewModelBase : ObservableObject
    {
        #region Constructor

        /// <summary>
        /// Stores both view models exactly as given, with no null checks. Derived status view
        /// models read them only through the protected fields below.
        /// </summary>
        public DASRAIDStatusViewModelBase(IDASViewModel model, IRAIDViewModel viewmodel)
        {
            ViewModel = viewmodel;
            DeviceViewModel = model;
        }

        #endregion
        #region Protected member variables and properties

        protected readonly IRAIDViewModel ViewModel;
        protected readonly IDASViewModel DeviceViewModel;

        /// <summary>
        /// Slot states from which the other, missing slot can be rebuilt.
        /// </summary>
        protected static readonly SlotStatusCodes[] RebuildSlotStatusCodes =
        {
            SlotStatusCodes.SLOT_HEALTHY,
            SlotStatusCodes.SLOT_GOOD_DISK
        };

        #endregion
    }
}

namespace ObsaVio.DeviceViewModel.DASRAIDViewModels.SlotStatusViewModels
{
    using MVVM;
    using DevicePlugin;

    ///============================================================================
    /// <summary>
    /// SlotStatusViewModelBase class definition
    /// Provides View Model support for providing shared functions among slot status view models.
    /// </summary>
    ///============================================================================
    public class SlotStatusViewModelBase : ObservableObject
    {
        #region Constructor

        /// <summary>
        /// Both references are stored as given, without any null check.
        /// </summary>
        public SlotStatusViewModelBase(IDASViewModel model, IRAIDViewModel viewmodel)
        {
            ViewModel = viewmodel;
            DeviceViewModel = model;
        }

        #endregion
        #region Protected member variables and properties

        /// <summary>
        /// Both fields are readonly, so subclasses cannot replace the device or parent view model
        /// after construction.
        /// </summary>
        protected readonly IRAIDViewModel ViewModel;
        protected readonly IDASViewModel DeviceViewModel;

        #endregion
    }
}

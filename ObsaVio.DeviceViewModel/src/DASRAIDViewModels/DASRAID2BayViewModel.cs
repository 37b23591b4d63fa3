/*
 * Presents a two-bay RAID capability tab that holds a status page and a configuration page as
 * selectable options. The constructor builds both pages around the same device model, passes this
 * object to each as its parent, and preselects the first one. Refreshes flow downward:
 * UpdateViewModel updates the base and then every page in list order. Whether the tab is enabled
 * is read from the device model each time it is accessed.
 */
namespace ObsaVio.DeviceViewModel.DASRAIDViewModels
{
    using DevicePlugin;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using MVVM;
    using WDUtilities;

    ///============================================================================
    /// <summary>
    /// DASRAID2BayViewModel class definition
    /// Provides View Model support for RAID settings.
    /// </summary>
    ///============================================================================
    public class DASRAID2BayViewModel : DeviceCapabilityBase
    {
        #region Constructor
        
        public DASRAID2BayViewModel(IDeviceViewModel model)
            : base(model)
        {
            // Order matters: the status page comes first, so it becomes the initial selection
            // below.
            RAIDOptions = new List<IRAIDViewModel>
            {
                new DASRAID2BayStatusViewModel(model, this), 
                new DASRAID2BayConfigurationViewModel(model, this), 
            };
            // The list always has two entries here, so the status page starts selected. The field
            // is set directly, so no change notification is raised during construction.
            _selectedTask = RAIDOptions.FirstOrDefault();
        }
        
        #endregion        

        #region Protected member variables and properties
        #region Commands

        #region Fields

        protected IRAIDViewModel _selectedTask;
        
        #endregion

        #endregion

        #endregion

        #region Public member variables and properties
        #region Commands

        #region View Support

        #region RAID Options

        public List<IRAIDViewModel> RAIDOptions { get; private set; }

        #endregion

        #endregion

        #endregion

        #endregion

        #region Methods
        #region Device Model Override

        /// <summary>
        /// Update the RAID settings values.
        /// </summary>
        public override void UpdateViewModel()
        {
            base.UpdateViewModel();
           
            // Runs after the base update, refreshing the status page before the configuration
            // page.
            foreach (var raidObject in RAIDOptions)
                raidObject.UpdateViewModel();
        }

        #endregion
        #endregion

        #region SelectedTask - Exposes the selected RAID option

        public IRAIDViewModel SelectedTask
        {
            get { return _selectedTask; }
            set 
            { 
                // There is no equality check, so every assignment raises the notification, even
                // when the same option is set again.
                _selectedTask = value;
                NotifyPropertyChanged(() => SelectedTask);
            }
        }

        #endregion

        #region ICapabilityViewModel

        public override string CapabilityName
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("RAIDManagement_tab", null); }
        }

        public override Uri CapabilityImage
        {
            get { return new System.Uri("pack://application:,,,/DeviceViewModel;component/Resources/icn_raid_up.png", UriKind.Absolute); }
        }

        public override Uri CapabilityImageSelected
        {
            get { return new Uri("pack://application:,,,/DeviceViewModel;component/Resources/icn_raid_down.png", UriKind.Absolute); }
        }

        public override DeviceCapabilityKind Kind
        {
            get
            {
                return DeviceCapabilityKind.RAIDConfiguration;
            }
        }

        public override bool IsEnabled
        {
            // Re-evaluated on every read. The tab is disabled while a quick or extended drive test
            // is running or while the device is locked, and it is enabled only when all three are
            // false.
            get { return !Model.ApolloDeviceModel.QuickDriveTestInProgress && !Model.ApolloDeviceModel.ExtendedDriveTestInProgress && !Model.ApolloDeviceModel.IsLocked; }
        }

        /// <summary>
        /// Always reports visible, and the setter ignores the value it is given.
        /// </summary>
        public override bool IsVisible
        {
            get
            {
                return true;
            }

            set
            {}
        }

        #endregion
    }

}

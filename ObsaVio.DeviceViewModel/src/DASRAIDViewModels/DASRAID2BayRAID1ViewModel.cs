/*
 * Offers the RAID 1 (mirror) choice for a two-bay enclosure, available only when both slots are in
 * a configurable state. Running the command sends a MIRROR request with one volume name taken from
 * the device name. If the device model accepts it, both its IsRAIDConfiguring flag and this view
 * model's are set, and a timer checks the device flag once a second until it goes false.
 * UpdateViewModel turns CanConfigureDrive off, which also disables the command.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using MVVM;
using ObsaVio.DevicePlugin;

namespace ObsaVio.DeviceViewModel.DASRAIDViewModels
{
    public partial class DASRAID2BayRAID1ViewModel : ObservableObject, IRAIDViewModel
    {
        /// <summary>
        /// Holds the constructor's model cast with 'as'; a model not implementing IDASViewModel
        /// leaves it null.
        /// </summary>
        protected readonly IDASViewModel Model = null;

        #region CONSTRUCTOR
        public DASRAID2BayRAID1ViewModel(IDeviceViewModel model, IDeviceCapability capability)
        {
            this.Model = model as IDASViewModel;
            this.Capability = capability;

            // Built from the localized DeviceName, plus a space and the localized DeviceNameLine2
            // when that line is not null. It is sent as the only entry of the names array.
            this.RaidVolume = LormeVia.LocaleMgr.Instance.LookupString(model.DeviceName, "Default");
            if (model.DeviceNameLine2 != null)
            {
                this.RaidVolume += " " + LormeVia.LocaleMgr.Instance.LookupString(model.DeviceNameLine2, "Default");
            }
            this.IsRAIDConfiguring = false;
        }
        #endregion //CONSTRUCTOR

        #region INTERFACE IDeviceCapability
        public IDeviceCapability Capability
        {
            get;
            private set;
        }
        #endregion // INTERFACE IDeviceCapability

        #region INTERFACE IRAIDViewModel
        public ArrayModeCodes ArrayMode
        {
            get 
            {
                // The mode value ConfigureDrive passes to CreateRAID.
                return ArrayModeCodes.MIRROR; 
            }
        }
        public bool WillReconfigureDrive
        {
            get 
            {
                return true; 
            }
        }

        public string RAIDName
        {
            get 
            {
                return LormeVia.LocaleMgr.Instance.LookupString("RAID1_TEXT", "Default");
            }
        }

        public string RaidVolume
        {
            get;
            set;
        }

        /// <summary>
        /// No notification in the setter; callers set it and then call NotifyPropertyChanged.
        /// </summary>
        public bool IsRAIDConfiguring
        {
            get;
            set;
        }

        #endregion // INTERFACE IRAIDViewModel

        #region TIMER
        protected System.Timers.Timer RAIDConfigurationTimer = null;

        /// <summary>
        /// Timer callback. While the device model still reports configuring, it returns without
        /// action. Once the flag reads false, the timer is disabled and the local flag is cleared
        /// and announced.
        /// </summary>
        protected void RAIDConfigurationTimerElapsed(Object source, System.Timers.ElapsedEventArgs e)
        {
            if (false == Model.ApolloDeviceModel.IsRAIDConfiguring)
            {
                RAIDConfigurationTimer.Enabled = false;

                this.IsRAIDConfiguring = false;
                this.NotifyPropertyChanged(() => IsRAIDConfiguring);
            }
        }
        #endregion // TIMER

        #region COMMANDs

        protected bool _configureDrive = false;
        /// <summary>
        /// The setter raises CanExecuteChanged on the lazily built command, because the command's
        /// can-execute delegate returns this field.
        /// </summary>
        public bool CanConfigureDrive
        {
            get
            {
                return _configureDrive;
            }
            set
            {
                _configureDrive = value;
                this.NotifyPropertyChanged(() => CanConfigureDrive);
                this.ConfigureDriveCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Configure Drive 
        /// </summary>
        protected MVVM.RelayCommand configureDriveCommand;
        public virtual MVVM.RelayCommand ConfigureDriveCommand
        {
            get
            {
                if (configureDriveCommand == null)
                {
                    configureDriveCommand = new RelayCommand((param) => ConfigureDrive(
                        param),
                        (param) => CanConfigureDrive
                    );
                }
                return configureDriveCommand;
            }
        }

        /// <summary>
        /// Sends MIRROR with primaryDisk 0xFF. On a false result the UI is enabled again and the
        /// mirror-set error is shown. Otherwise the UI stays disabled, and the configuring state
        /// and polling timer are set up.
        /// </summary>
        private void ConfigureDrive(Object param)
        {
            Model.AppDataModel.DisableUI();

            Byte primaryDisk = 0xFF;
            
            if (false == Model.InterlakenDeviceModel.CreateRAID(this.ArrayMode, primaryDisk, new string[] { RaidVolume }))
            {
                Model.AppDataModel.EnableUI();

                Model.AppDataModel.ShowDialog(new ErrorViewModel(
                    Model.AppDataModel.ApplicationTitle,
                    LormeVia.LocaleMgr.Instance.LookupString("FAILED_TO_CREATE_MIRROR_SET", "Default")));
                return;
           }

            Model.ApolloDeviceModel.IsRAIDConfiguring = true;
            this.IsRAIDConfiguring = true;
            this.NotifyPropertyChanged(() => IsRAIDConfiguring);

            // Releases the previous run's timer, if any, before the replacement is created and
            // started.
            using (this.RAIDConfigurationTimer) { }
            this.RAIDConfigurationTimer = new System.Timers.Timer(1000);
            this.RAIDConfigurationTimer.Enabled = true;
            this.RAIDConfigurationTimer.AutoReset = true;
            this.RAIDConfigurationTimer.Elapsed += new System.Timers.ElapsedEventHandler(RAIDConfigurationTimerElapsed);
        }

        /// <summary>
        /// True only when both slot statuses appear in ConfigurableSlotStatusCodes.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return ConfigurableSlotStatusCodes.Any(x => x.Equals(Model.InterlakenDeviceModel.Slot1Status)) &&
                        ConfigurableSlotStatusCodes.Any(x => x.Equals(Model.InterlakenDeviceModel.Slot2Status));
            }
        }

        #endregion // COMMANDs

        #region INTERFACE ICapabilityRefresh 
        /// <summary>
        /// CanConfigureDrive is reset first; its setter notifies and updates the command before the
        /// other properties are announced.
        /// </summary>
        public void UpdateViewModel()
        {
            this.CanConfigureDrive = false;

            this.NotifyPropertyChanged(() => WillReconfigureDrive);
            this.NotifyPropertyChanged(() => CanConfigureDrive);
            this.NotifyPropertyChanged(() => IsEnabled);
        }
        #endregion // INTERFACE ICapabilityRefresh 

    }
}

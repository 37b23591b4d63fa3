/*
 * Offers the JBOD choice for a two-bay enclosure. It builds default volume names from the device's
 * localized name, decides from slot contents and status which drives to show and which warning
 * text to display, and asks the device model to create the array. ConfigureDriveCommand is gated
 * by CanConfigureDrive, which UpdateViewModel resets to false. After a successful CreateRAID call,
 * the device model's IsRAIDConfiguring flag is set and a one-second timer polls it, clearing this
 * view model's own flag once the device model reports the work is done.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using MVVM;
using ObsaVio.DevicePlugin;

namespace ObsaVio.DeviceViewModel.DASRAIDViewModels
{
    public partial class DASRAID2BayJBODViewModel : ObservableObject, IRAIDViewModel
    {
        /// <summary>
        /// Cast with 'as', so it is null when the passed model does not implement IDASViewModel;
        /// every device query below goes through it.
        /// </summary>
        protected readonly IDASViewModel Model = null;

        #region CONSTRUCTOR
        public DASRAID2BayJBODViewModel(IDeviceViewModel model, IDeviceCapability capability)
        {
            this.Model = model as IDASViewModel;
            this.Capability = capability;
            // Volume names are the localized first name line plus, when present, a space and the
            // localized second line; e.g. a lookup result of "Drive" with no second line gives
            // "Drive-1" and "Drive-2".
            string volumeName = LormeVia.LocaleMgr.Instance.LookupString(model.DeviceNameLine1, "Default");
            
            if (model.DeviceNameLine2 != null)
            {
                volumeName += " " + LormeVia.LocaleMgr.Instance.LookupString(model.DeviceNameLine2, "Default");
            }

            this.Raid1Volume = volumeName + "-1";
            this.Raid2Volume = volumeName + "-2";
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
        /// <summary>
        /// Fixed mode handed to CreateRAID by ConfigureDrive.
        /// </summary>
        public ArrayModeCodes ArrayMode
        {
            get 
            {
                return ArrayModeCodes.JBOD; 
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
                return LormeVia.LocaleMgr.Instance.LookupString("JBOD_TEXT", "Default");
            }
        }

        /// <summary>
        /// Default comes from the constructor; ConfigureDrive places Raid1Volume in the first array
        /// position and Raid2Volume in the second.
        /// </summary>
        public string Raid1Volume
        {
            get;
            set;
        }

        public string Raid2Volume
        {
            get;
            set;
        }

        /// <summary>
        /// Plain auto-property with no change notification, so ConfigureDrive and the timer handler
        /// call NotifyPropertyChanged themselves after setting it.
        /// </summary>
        public bool IsRAIDConfiguring
        {
            get;
            set;
        }

        #endregion // INTERFACE IRAIDViewModel

        #region TIMER
        /// <summary>
        /// Null until the first successful ConfigureDrive, then replaced on each later one.
        /// </summary>
        protected System.Timers.Timer RAIDConfigurationTimer = null;

        /// <summary>
        /// Runs every second on a thread-pool thread, since no SynchronizingObject is set. While
        /// the device model still reports configuring it does nothing; the first tick that finds
        /// the flag false stops the timer, then clears and announces the local flag.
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
        /// Setting it also raises CanExecuteChanged on ConfigureDriveCommand, whose can-execute
        /// check returns this value, so a bound control follows it. Reading ConfigureDriveCommand
        /// here creates the command if it does not exist yet.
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
        /// <summary>
        /// Created on first access and cached; the command parameter is passed through to
        /// ConfigureDrive, which does not use it.
        /// </summary>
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
        /// Disables the UI, then picks the names array and primaryDisk from which drives are shown.
        /// If both are shown: both names, primaryDisk 0xFF. If only drive 1 is shown: one name if
        /// slot 2 is empty, otherwise { Raid1Volume, null } with primaryDisk 1. If only drive 2 is
        /// shown: one name if slot 1 is empty, otherwise { null, Raid2Volume } with primaryDisk 0.
        /// If neither is shown, a null array and 0xFF are passed as they stand.
        /// </summary>
        private void ConfigureDrive(Object param)
        {
            Model.AppDataModel.DisableUI();

            string[] volumeNames = null;
            Byte primaryDisk = 0xFF;
            if (ShowDrive1 && ShowDrive2)
            {
                volumeNames = new string[] { Raid1Volume, Raid2Volume };
            }
            else if (ShowDrive1)
            {
                if (false == Model.InterlakenDeviceModel.HasPhysicalDriveInSlot2)
                {
                    volumeNames = new string[] { Raid1Volume };
                }
                else
                {
                    volumeNames = new string[] { Raid1Volume, null };
                    primaryDisk = 1;
                }
            }
            else if (ShowDrive2)
            {
                if (false == Model.InterlakenDeviceModel.HasPhysicalDriveInSlot1)
                {
                    volumeNames = new string[] { Raid2Volume };
                }
                else
                {
                    volumeNames = new string[] { null, Raid2Volume };
                    primaryDisk = 0;
                }
            }

            // On failure the UI is re-enabled and an error dialog is shown; on success this method
            // leaves the UI disabled.
            if (false == Model.InterlakenDeviceModel.CreateRAID(this.ArrayMode, primaryDisk, volumeNames))
            {
                Model.AppDataModel.EnableUI();

                Model.AppDataModel.ShowDialog(new ErrorViewModel(
                    Model.AppDataModel.ApplicationTitle,
                    LormeVia.LocaleMgr.Instance.LookupString("FAILED_TO_CREATE_JBOD_CONFIGURATION", "Default")));
                return;
            }

            // The device flag is set before the timer starts, so the first tick finds it true
            // unless the device model has already cleared it.
            Model.ApolloDeviceModel.IsRAIDConfiguring = true;
            this.IsRAIDConfiguring = true;
            this.NotifyPropertyChanged(() => IsRAIDConfiguring);

            // Disposes any timer left from an earlier run before a new one-second, auto-resetting
            // timer is created. A using block on null does nothing.
            using (this.RAIDConfigurationTimer) { }
            this.RAIDConfigurationTimer = new System.Timers.Timer(1000);
            this.RAIDConfigurationTimer.Enabled = true;
            this.RAIDConfigurationTimer.AutoReset = true;
            this.RAIDConfigurationTimer.Elapsed += new System.Timers.ElapsedEventHandler(RAIDConfigurationTimerElapsed);
        }

        /// <summary>
        /// True when either slot's status is in ConfigurableSlotStatusCodes; the RAID 0 and RAID 1
        /// view models require both.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return ConfigurableSlotStatusCodes.Any(x => x.Equals(Model.InterlakenDeviceModel.Slot1Status)) ||
                    ConfigurableSlotStatusCodes.Any(x => x.Equals(Model.InterlakenDeviceModel.Slot2Status));
            }
        }

        /// <summary>
        /// False when slot 1 has no physical drive, or when the device is already in JBOD mode with
        /// slot 1 PRIMARY and slot 2 INVALID; true otherwise.
        /// </summary>
        public bool ShowDrive1
        {
            get
            {
                if (false == Model.InterlakenDeviceModel.HasPhysicalDriveInSlot1)
                {
                    return false;
                }

                // special case for JBOD within JBOD
                if (Model.InterlakenDeviceModel.ArrayMode == ArrayModeCodes.JBOD &&
                    Model.InterlakenDeviceModel.Slot1Status == SlotStatusCodes.PRIMARY &&
                    Model.InterlakenDeviceModel.Slot2Status == SlotStatusCodes.INVALID)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Same test as ShowDrive1 with the slots swapped.
        /// </summary>
        public bool ShowDrive2
        {
            get
            {
                if (false == Model.InterlakenDeviceModel.HasPhysicalDriveInSlot2)
                {
                    return false;
                }

                // special case for JBOD within JBOD
                if (Model.InterlakenDeviceModel.ArrayMode == ArrayModeCodes.JBOD &&
                    Model.InterlakenDeviceModel.Slot2Status == SlotStatusCodes.PRIMARY &&
                    Model.InterlakenDeviceModel.Slot1Status == SlotStatusCodes.INVALID)
                {
                    return false;
                }
                            
                return true;
            }
        }

        /// <summary>
        /// If both drives are shown, this gives the general warning. If one is shown, it formats
        /// the single-drive warning with that drive's header. If none is shown, it stays empty.
        /// When ProductID equals "0A10", the JBOD warning is appended after a blank line, even to
        /// an empty result.
        /// </summary>
        public string WarningInfo
        {
            get
            {
                string title = "";

                if (this.ShowDrive1 && this.ShowDrive2)
                {
                    title = LormeVia.LocaleMgr.Instance.LookupString("CONFIGURE_WARNING_inf", "Default");
                }
                else if (this.ShowDrive1)
                {
                    title = string.Format(LormeVia.LocaleMgr.Instance.LookupString("CONFIGURE_WARNING_DRIVE_X_inf", "Default"),
                        LormeVia.LocaleMgr.Instance.LookupString("DRIVE_1_hdr", "Default"));
                }
                else if (this.ShowDrive2)
                {
                    title = string.Format(LormeVia.LocaleMgr.Instance.LookupString("CONFIGURE_WARNING_DRIVE_X_inf", "Default"),
                        LormeVia.LocaleMgr.Instance.LookupString("DRIVE_2_hdr", "Default")); 
                }

                // special case for JBOD within JBOD...additional warning
                if (Model.InterlakenDeviceModel.ProductID == "0A10")
                {
                    title += "\r\n\r\n" + LormeVia.LocaleMgr.Instance.LookupString("CONFIGURE_WARNING_JBOD", "Default");
                }

                return title;
            }
        }
        #endregion // COMMANDs

        #region INTERFACE ICapabilityRefresh 
        /// <summary>
        /// The CanConfigureDrive setter already notifies and refreshes the command; the
        /// notifications that follow tell bindings to re-read these properties.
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

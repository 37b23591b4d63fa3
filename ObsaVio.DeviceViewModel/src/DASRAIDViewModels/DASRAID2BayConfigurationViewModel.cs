/*
 * Backs the RAID configuration page for an enclosure with two slots. It reads the current array
 * mode and slot states from the device model, lets the user pick RAID0, RAID1 or JBOD, and takes a
 * file system and label for each volume. Checking an option sets ArrayMode and the Configuring
 * text, and CanConfigureDrive gates ConfigureDriveCommand. That command builds format and label
 * arrays for the shown drives, logs a start event and calls CreateRAID. On success it starts a
 * one-second timer that polls the device's IsRAIDConfiguring flag until it clears, then logs a
 * stop event with the stopwatch time. UpdateViewModel resets the gate and re-raises the computed
 * properties after the device state changes.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Timers;

using System.Reflection;
using System.Configuration;

using LormeVia;
using MVVM;
using ObsaVio.DevicePlugin;
using ObsaVio.Analytics;
using WDUpdateUI;
using WDUtilities;

namespace ObsaVio.DeviceViewModel.DASRAIDViewModels
{
    public partial class DASRAID2BayConfigurationViewModel :
        ObservableObject,
        IRAIDViewModel,
        IDisposable
    {
        #region Constructors

        /// <summary>
        /// Requires a model implementing IDASViewModel, since Model is the cast result and is
        /// dereferenced before the constructor ends. Pre-checks the option matching the device's
        /// current array mode, but only if that option is allowed by the current slot states.
        /// </summary>
        public DASRAID2BayConfigurationViewModel(IDeviceViewModel model, IDeviceCapability capability)
        {
            Model = model as IDASViewModel;
            Capability = capability;
            // The default volume label is the localized device name, followed by the localized
            // second name line when there is one.
            RaidVolume = LocaleMgr.Instance.LookupString(model.DeviceName);
            if (model.DeviceNameLine2 != null)
            {
                RaidVolume = RaidVolume + " " + LocaleMgr.Instance.LookupString(model.DeviceNameLine2);
            }
           
            // JBOD volume labels derive from the base label; for example a base of "Duo" gives
            // "Duo-1" and "Duo-2".
            Raid1Volume = RaidVolume + "-1";
            Raid2Volume = RaidVolume + "-2";
            // NTFS is the default for every volume, so no 11-character truncation happens at
            // construction.
            IsRaid1VolumeNTFS = IsRaid2VolumeNTFS = IsRaidVolumeNTFS = true;
            ArrayMode = ArrayModeCodes.ARRAY_MODE_UNKNOWN;
            IsRAIDConfiguring = false;
            // Setting these to false only raises notifications; ArrayMode stays UNKNOWN unless the
            // switch below checks an option.
            IsCheckedRAID0 = IsCheckedRAID1 = IsCheckedJBOD = false;


            // For example, with the device already in RAID1 and both slots in
            // ConfigurableSlotStatusCodes, IsCheckedRAID1 becomes true, which sets ArrayMode to
            // RAID1 and fills the Configuring text. NONE and any other mode leave all options
            // unchecked.
            switch (Model.InterlakenDeviceModel.ArrayMode)
            {
                case ArrayModeCodes.ARRAY_MODE_RAID0:
                    if (IsEnabledRAID)
                        IsCheckedRAID0 = true;
                    break;
                case ArrayModeCodes.ARRAY_MODE_RAID1:
                    if (IsEnabledRAID)
                        IsCheckedRAID1 = true;
                    break;
                case ArrayModeCodes.ARRAY_MODE_JBOD:
                    if (IsEnabledJBOD)
                        IsCheckedJBOD = true;
                    break;
            }

        }
        #endregion Constructors

        #region Finializers
        private bool IsDisposed { get; set; }

        /// <summary>
        /// The finalizer passes false, so the timer is not disposed on this path.
        /// </summary>
        ~DASRAID2BayConfigurationViewModel()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Guarded by IsDisposed, so only the first call does any work; the timer is disposed only
        /// on the explicit Dispose path.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if(!IsDisposed)
            {
                if (isDisposing && RAIDConfigurationTimer != null)
                {
                    // The empty using block disposes the timer before the reference is dropped.
                    using (RAIDConfigurationTimer) { }
                    RAIDConfigurationTimer = null;
                }
                IsDisposed = true;
            }
        }
        #endregion

        #region IViewModel Interface
        public IDeviceCapability Capability
        {
            get;
            private set;
        }

        /// <summary>
        /// Model On Raid Configuration Page
        /// </summary>
        public ArrayModeCodes ArrayMode { get; private set; }
        #endregion IViewModel Interface

        #region General
        public string RAIDName
        {
            // Tab title for this page.
            get { return LocaleMgr.Instance.LookupString("RAIDManagementConfig_tab"); }
        }

        /// <summary>
        /// Always true for the configuration page; the status view model returns false.
        /// </summary>
        public bool WillReconfigureDrive
        {
            get { return true; }
        }

        public bool IsEnabled
        {
            get { return true; }
        }

        /// <summary>
        /// Shows the mode the device currently reports, not the mode selected on this page. NONE
        /// and any unlisted mode show the not-configured label.
        /// </summary>
        public string Configuration
        {
            get
            {
                switch (Model.InterlakenDeviceModel.ArrayMode)
                {
                    case ArrayModeCodes.ARRAY_MODE_RAID0:
                        return LocaleMgr.Instance.LookupString("RAID0_lbl");
                    case ArrayModeCodes.ARRAY_MODE_RAID1:
                        return LocaleMgr.Instance.LookupString("RAID1_lbl");
                    case ArrayModeCodes.ARRAY_MODE_JBOD:
                        return LocaleMgr.Instance.LookupString("JBOD_lbl");
                    case ArrayModeCodes.ARRAY_MODE_NONE:
                    default:
                        return LocaleMgr.Instance.LookupString("RAID_STATUS_NOT_CONFIGURED_lbl");
                }
            }
        }

        /// <summary>
        /// Plain auto-property, so each IsChecked setter raises its change notification itself.
        /// </summary>
        public string Configuring { get; set; }

        /// <summary>
        /// Checking sets ArrayMode and the Configuring text; unchecking leaves ArrayMode as it was,
        /// so ArrayMode follows the last option checked. The other options are not cleared by this
        /// setter.
        /// </summary>
        public bool IsCheckedRAID0
        {
            get { return _isCheckedRAID0; }
            set
            {
                _isCheckedRAID0 = value;
                
                if (value)
                {
                    ArrayMode = ArrayModeCodes.ARRAY_MODE_RAID0;
                    Configuring = string.Format(LocaleMgr.Instance.LookupString("CONFIGURING_TO_lbl"), LocaleMgr.Instance.LookupString("RAID0_lbl"));
                    NotifyPropertyChanged(() => Configuring);
                }

                NotifyPropertyChanged(() => IsCheckedRAID0);
                // WarningInfo depends on the check state, so it is re-raised on every change.
                NotifyPropertyChanged(() => WarningInfo);
            }
        }

        public bool IsCheckedRAID1
        {
            get { return _isCheckedRAID1; }
            set
            {
                _isCheckedRAID1 = value;
                
                if (value)
                {
                    ArrayMode = ArrayModeCodes.ARRAY_MODE_RAID1;
                    Configuring = string.Format(LocaleMgr.Instance.LookupString("CONFIGURING_TO_lbl"), LocaleMgr.Instance.LookupString("RAID1_lbl"));
                    NotifyPropertyChanged(() => Configuring);

                }
                NotifyPropertyChanged(() => IsCheckedRAID1);
                NotifyPropertyChanged(() => WarningInfo);
            }
        }

        /// <summary>
        /// True only when JBOD is selected and the device reports encryption; the IsCheckedJBOD
        /// setter re-raises it.
        /// </summary>
        public bool IsEncryptedJBOD
        {
            get { return Model.ApolloDeviceModel.IsEncrypted && IsCheckedJBOD; }
        }
        
        /// <summary>
        /// True for a device with IsTBTConnection whose FirmwareVersion string begins with "10".
        /// Phase2 tests the opposite firmware prefix under the same connection, so at most one of
        /// the two is true, and both are false without that connection.
        /// </summary>
        public bool IsDopplerTBTPhase1FW
        {
            get { return Model.ApolloDeviceModel.IsTBTConnection && Model.ApolloDeviceModel.FirmwareVersion.StartsWith("10"); }
        }
        
        public bool IsDopplerTBTPhase2FW
        {
            get { return Model.ApolloDeviceModel.IsTBTConnection && !Model.ApolloDeviceModel.FirmwareVersion.StartsWith("10"); }
        }

        public bool IsCheckedJBOD
        {
            get { return _isCheckedJBOD; }
            set
            {
                _isCheckedJBOD = value;
                
                if (value)
                {
                    ArrayMode = ArrayModeCodes.ARRAY_MODE_JBOD;
                    Configuring = string.Format(LocaleMgr.Instance.LookupString("CONFIGURING_TO_lbl"), LocaleMgr.Instance.LookupString("JBOD_lbl"));
                    NotifyPropertyChanged(() => Configuring);
                }

                NotifyPropertyChanged(() => IsCheckedJBOD);
                NotifyPropertyChanged(() => WarningInfo);
                // IsEncryptedJBOD reads IsCheckedJBOD, so it must be re-raised here.
                NotifyPropertyChanged(() => IsEncryptedJBOD);
            }
        }
        public string RaidVolume { get; set; }

        public string Raid1Volume { get; set; }

        public string Raid2Volume { get; set; }

        /// <summary>
        /// Turning NTFS off (exFAT) cuts the label to its first 11 characters; for example "Backup
        /// Drive Left" (17 characters) becomes "Backup Driv". Turning NTFS back on does not restore
        /// the cut text.
        /// </summary>
        public bool IsRaidVolumeNTFS
        {
            get { return _isRaidVolumeNTFS; }
            set
            {
                _isRaidVolumeNTFS = value;
                NotifyPropertyChanged(() => IsRaidVolumeNTFS);

                if (!value)
                {
                    // 11 matches the exFAT volume label length limit; shorter labels pass through
                    // unchanged.
                    RaidVolume = RaidVolume.Length > 11 ? RaidVolume.Substring(0, 11) : RaidVolume;
                    NotifyPropertyChanged(() => RaidVolume);
                }
            }

        }
        /// <summary>
        /// Same truncation rule as IsRaidVolumeNTFS, applied to the first JBOD volume label.
        /// </summary>
        public bool IsRaid1VolumeNTFS
        {
            get { return _isRaid1VolumeNTFS; }
            set
            {
                _isRaid1VolumeNTFS = value;
                NotifyPropertyChanged(() => IsRaid1VolumeNTFS);

                if (!value)
                {
                    Raid1Volume = Raid1Volume.Length > 11 ? Raid1Volume.Substring(0, 11) : Raid1Volume;
                    NotifyPropertyChanged(() => Raid1Volume);
                }
            }
        }
        /// <summary>
        /// Same truncation rule, applied to the second JBOD volume label.
        /// </summary>
        public bool IsRaid2VolumeNTFS
        {
            get { return _isRaid2VolumeNTFS; }
            set
            {
                _isRaid2VolumeNTFS = value;
                NotifyPropertyChanged(() => IsRaid2VolumeNTFS);

                if (!value)
                {
                    Raid2Volume = Raid2Volume.Length > 11 ? Raid2Volume.Substring(0, 11) : Raid2Volume;
                    NotifyPropertyChanged(() => Raid2Volume);
                }
            }
        }

        /// <summary>
        /// The getter is false whenever the device reports IsTBTConnection, regardless of the
        /// stored flag. IsNotRAIDConfiguring has the same guard, so on such connections neither
        /// property is true.
        /// </summary>
        public bool IsRAIDConfiguring
        {
            get { return _isRAIDConfiguring && !Model.ApolloDeviceModel.IsTBTConnection; }
            set
            {
                _isRAIDConfiguring = value;

                // Both properties derive from _isRAIDConfiguring, so both are raised.
                NotifyPropertyChanged(() => IsRAIDConfiguring);
                NotifyPropertyChanged(() => IsNotRAIDConfiguring);
            }
        }

        public bool IsNotRAIDConfiguring
        {
            get { return !_isRAIDConfiguring && !Model.ApolloDeviceModel.IsTBTConnection; }
        }
        #endregion General

        #region Methods

        /// <summary>
        /// StartTime and StopTimeAndGetSeconds bracket one configuration run; Reset makes each run
        /// measure from zero.
        /// </summary>
        public void StartTime()
        {
            _stopwatch.Reset();
            _stopwatch.Start();
        }

        /// <returns>Time is in seconds</returns>
        public double StopTimeAndGetSeconds()
        {
            // Rounded to two decimals; for example 12.3456 s becomes 12.35.
            _stopwatch.Stop();
            return Math.Round(_stopwatch.Elapsed.TotalSeconds, 2);
        }
        #endregion 

        #region Event Handlers

        /// <summary>
        /// Runs on a timer thread every second after CreateRAID succeeds. While the device model
        /// still reports configuring, it does nothing.
        /// </summary>
        protected void RAIDConfigurationTimerElapsed(Object source, ElapsedEventArgs e)
        {
            if (!Model.ApolloDeviceModel.IsRAIDConfiguring)
            {
                // The logged duration runs from StartTime, so it covers the CreateRAID call plus
                // the polling.
                AnalitycsLogger.Instance.LogRAIDEvent(AnalyticsData.Data.Stop, Model.ProductID,
                               Model.FirmwareVersion, "", "", StopTimeAndGetSeconds());

                // Stops the polling; the timer object itself is disposed later, by Dispose or by
                // the next configuration run.
                RAIDConfigurationTimer.Enabled = false;
                IsRAIDConfiguring = false;
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// A true value is accepted only if one of the three options is checked; for example,
        /// setting true with nothing checked leaves it false.
        /// </summary>
        public bool CanConfigureDrive
        {
            get { return _configureDrive; }
            set
            {
                if (value)
                {
                    if (IsCheckedRAID0 == true || IsCheckedRAID1 == true || IsCheckedJBOD == true)
                        _configureDrive = true;
                    else
                        _configureDrive = false;
                }
                else
                {
                    _configureDrive = false;
                }

                NotifyPropertyChanged(() => CanConfigureDrive);
                // The command's CanExecute reads CanConfigureDrive, so bound controls must
                // re-query it after each change.
                ConfigureDriveCommand.RaiseCanExecuteChanged();

            }
        }

        /// <summary>
        /// Created on first access and cached in configureDriveCommand.
        /// </summary>
        public virtual MVVM.RelayCommand ConfigureDriveCommand
        {
            get
            {
                return configureDriveCommand ??
                       (configureDriveCommand =
                           new RelayCommand(param =>
                           {
                               // The UI is disabled up front; the failure branch below re-enables
                               // it.
                               Model.AppDataModel.DisableUI();

                               #region Intialize Parameters
                               string[] allPartitionFormat = null;
                               string[] allVolumeLabels = null;
                               // 255 is passed when no slot gets null entries; 0 or 1 is the array
                               // index of the slot given null entries below.
                               byte deletedDriveNumber = 255;

                               string raidPartitionFormat = IsRaidVolumeNTFS ? "NTFS" : "exFAT";
                               string raid1PartitionFormat = IsRaid1VolumeNTFS ? "NTFS" : "exFAT";
                               string raid2PartitionFormat = IsRaid2VolumeNTFS ? "NTFS" : "exFAT";

                               // RAID0 and RAID1 produce one volume, so one format and one label
                               // are sent.
                               if (ArrayMode != ArrayModeCodes.ARRAY_MODE_JBOD)
                               {
                                   allPartitionFormat = new[] { raidPartitionFormat };
                                   allVolumeLabels = new[] { RaidVolume };
                               }
                               else
                               {
                                   // JBOD sends one entry per slot to configure. If only one drive
                                   // is shown while the other slot still holds a drive, the arrays
                                   // keep two entries with null for the hidden slot; for example,
                                   // drive 2 hidden gives formats [fmt1, null] and
                                   // deletedDriveNumber 1. If the other slot has no drive, a
                                   // single entry is sent.
                                   if (ShowDrive1 && ShowDrive2)
                                   {
                                       allPartitionFormat = new[] { raid1PartitionFormat, raid2PartitionFormat };
                                       allVolumeLabels = new[] { Raid1Volume, Raid2Volume };
                                   }
                                   else if (ShowDrive1)
                                   {
                                       if (!Model.InterlakenDeviceModel.HasPhysicalDriveInSlot2)
                                       {
                                           allPartitionFormat = new[] { raid1PartitionFormat };
                                           allVolumeLabels = new[] { Raid1Volume };
                                       }
                                       else
                                       {
                                           allPartitionFormat = new[] { raid1PartitionFormat, null };
                                           allVolumeLabels = new[] { Raid1Volume, null };

                                           deletedDriveNumber = 1;
                                       }
                                   }
                                   else if (ShowDrive2)
                                   {
                                       if (!Model.InterlakenDeviceModel.HasPhysicalDriveInSlot1)
                                       {
                                           allPartitionFormat = new[] { raid2PartitionFormat };
                                           allVolumeLabels = new[] { Raid2Volume };
                                       }
                                       else
                                       {
                                           allPartitionFormat = new[] { null, raid2PartitionFormat };
                                           allVolumeLabels = new[] { null, Raid2Volume };

                                           deletedDriveNumber = 0;
                                       }
                                   }
                               }
                               #endregion

                               // The analytics payload is a JSON string, for example {
                               // "ArrayMode":"ARRAY_MODE_RAID1", "Formats":["NTFS"]}. A null array
                               // logs an empty Formats list, and null entries appear as "".
                               AnalitycsLogger.Instance.LogRAIDEvent(AnalyticsData.Data.Start, Model.ProductID, Model.FirmwareVersion,
                                   string.Format("{{ \"ArrayMode\":\"{0}\", \"Formats\":[{1}]}}",
                                   ArrayMode.ToString(),
                                   string.Join(",", from x in allPartitionFormat ?? new string[0] select "\"" + x + "\"")));

                               #region Start Command
                               // Timing starts before CreateRAID so the logged duration includes
                               // the call itself.
                               StartTime();
                               //Neither drive shown (allPartitionFormat stays null): nothing to configure, so it fails
                               if (allPartitionFormat == null || !Model.InterlakenDeviceModel.CreateRAID(ArrayMode, deletedDriveNumber, allPartitionFormat, allVolumeLabels))
                               {
                                   Model.AppDataModel.EnableUI();
                                   // show message the command failed

                                   Model.AppDataModel.ShowDialog(new ErrorViewModel(
                                       Configuring,
                                       LocaleMgr.Instance.LookupString("DRIVE_CONFIGURATION_FAILED_prg")));
                               }
                               else
                               {
                                   // Both the device flag and the view flag are set; the timer
                                   // handler watches the device flag and clears the view flag.
                                   Model.ApolloDeviceModel.IsRAIDConfiguring = true;
                                   IsRAIDConfiguring = true;

                                   // Disposes any timer left from an earlier run; using accepts a
                                   // null reference.
                                   using (RAIDConfigurationTimer) { }
                                   // Fires once per second and repeats (AutoReset) until the
                                   // handler disables it.
                                   RAIDConfigurationTimer = new System.Timers.Timer(1000);

                                   RAIDConfigurationTimer.Enabled = true;
                                   RAIDConfigurationTimer.AutoReset = true;
                                   RAIDConfigurationTimer.Elapsed += new ElapsedEventHandler(RAIDConfigurationTimerElapsed);
                               }
                               #endregion 

                           }, param => CanConfigureDrive));
            }

        }

        /// <summary>
        /// Created lazily like ConfigureDriveCommand, but with no CanExecute predicate.
        /// </summary>
        public virtual RelayCommand UpdateSoftwareCommand
        {
            get
            {
                return updateSoftwareCommand ??
                       (updateSoftwareCommand =
                           new RelayCommand(param =>
                           {
                               Assembly assembly = System.Reflection.Assembly.GetEntryAssembly();
                               // Each app setting falls back to a built-in value when it is
                               // missing or empty.
                               string upgradeCode = ConfigurationManager.AppSettings["UpgradeCode"];
                               upgradeCode = (string.IsNullOrEmpty(upgradeCode)) ? @"{43252086-84ED-42B3-A1C0-6E66C9D1729E}" : upgradeCode;
                               string prodVersion = ComponentInfo.GetProductVersion4Digits(upgradeCode, assembly);

                               string updateSoftwareID = ConfigurationManager.AppSettings["UpdateSWID"];
                               updateSoftwareID = (string.IsNullOrEmpty(updateSoftwareID)) ? @"wddriveutilityPC" : updateSoftwareID;

                               // SoftwareUpdate is configured through static properties, which
                               // must all be set before CheckForUpdate reads them.
                               SoftwareUpdate.SoftwareID = updateSoftwareID;
                               SoftwareUpdate.ProductVersion = prodVersion;
                               SoftwareUpdate.OSVersion = System.Environment.OSVersion.VersionString;
                               SoftwareUpdate.CheckForUpdate();

                           }));
            }
        }
        #endregion Commands

        #region Private Properties

        /// <summary>
        /// Created for each successful configuration run; null before the first run and after
        /// Dispose.
        /// </summary>
        protected Timer RAIDConfigurationTimer;

        protected readonly IDASViewModel Model;
        /// <summary>
        /// Shared by StartTime and StopTimeAndGetSeconds, so only one run is timed at a time.
        /// </summary>
        private Stopwatch _stopwatch = new Stopwatch();
        protected bool _isCheckedRAID0;
        protected bool _isCheckedRAID1;
        protected bool _isCheckedJBOD;

        protected bool _isRaidVolumeNTFS;
        protected bool _isRaid1VolumeNTFS;
        protected bool _isRaid2VolumeNTFS;

        protected bool _isRAIDConfiguring;

        /// <summary>
        /// Written only through the CanConfigureDrive setter.
        /// </summary>
        protected bool _configureDrive = false;
        protected RelayCommand configureDriveCommand;
        protected RelayCommand updateSoftwareCommand;

        #endregion

        #region Helper Functions
        /// <summary>
        /// Slot states in which a drive can be configured into an array.
        /// </summary>
        protected static readonly SlotStatusCodes[] ConfigurableSlotStatusCodes =
        {
            SlotStatusCodes.SLOT_HEALTHY,
            SlotStatusCodes.SLOT_GOOD_DISK,
            SlotStatusCodes.SLOT_BLANK,
            SlotStatusCodes.SLOT_SPARE,
            SlotStatusCodes.SLOT_NOT_PARTICIPATING,
            SlotStatusCodes.SLOT_ID_MISMATCH,
            SlotStatusCodes.SLOT_SOFT_REJECTED
        };

        /// <summary>
        /// RAID needs both slots in ConfigurableSlotStatusCodes, while JBOD needs either one. For
        /// example, slot 1 HEALTHY with slot 2 FAILED disables RAID but enables JBOD, since FAILED
        /// is not listed.
        /// </summary>
        public bool IsEnabledRAID
        {
            get
            {
                return ConfigurableSlotStatusCodes.Any(x => x.Equals(Model.InterlakenDeviceModel.Slot1Status)) &&
                       ConfigurableSlotStatusCodes.Any(x => x.Equals(Model.InterlakenDeviceModel.Slot2Status));
            }
        }
        public bool IsEnabledJBOD
        {
            get
            {
                return ConfigurableSlotStatusCodes.Any(x => x.Equals(Model.InterlakenDeviceModel.Slot1Status)) ||
                       ConfigurableSlotStatusCodes.Any(x => x.Equals(Model.InterlakenDeviceModel.Slot2Status));
            }

        }
        /// <summary>
        /// Hidden when slot 1 has no physical drive, or when the device is already JBOD with slot 1
        /// healthy and slot 2 blank; ShowDrive2 is the mirror image.
        /// </summary>
        public bool ShowDrive1
        {
            get
            {
                //Don't show Drive 1 if Drive 1 has no physical drive
                if (Model.InterlakenDeviceModel.HasPhysicalDriveInSlot1 == false)
                {
                    return false;
                }

                // For example, an existing JBOD with slot 1 HEALTHY and slot 2 BLANK hides drive 1
                // but shows drive 2 if slot 2 has a physical drive.
                if (Model.InterlakenDeviceModel.ArrayMode == ArrayModeCodes.ARRAY_MODE_JBOD &&
                    Model.InterlakenDeviceModel.Slot1Status == SlotStatusCodes.SLOT_HEALTHY &&
                    Model.InterlakenDeviceModel.Slot2Status == SlotStatusCodes.SLOT_BLANK)
                {
                    return false;
                }

                return true;
            }
        }

        public bool ShowDrive2
        {
            get
            {
                //Don't show Drive 2 if Drive 2 has no physical drive
                if (Model.InterlakenDeviceModel.HasPhysicalDriveInSlot2 == false)
                {
                    return false;
                }

                if (Model.InterlakenDeviceModel.ArrayMode == ArrayModeCodes.ARRAY_MODE_JBOD &&
                    Model.InterlakenDeviceModel.Slot2Status == SlotStatusCodes.SLOT_HEALTHY &&
                    Model.InterlakenDeviceModel.Slot1Status == SlotStatusCodes.SLOT_BLANK)
                {
                    return false;
                }
            
                return true;
            }
        }

        /// <summary>
        /// Returns the generic confirmation text unless JBOD is checked and at least one drive is
        /// hidden. In that case the text names drive 1 when it is shown, otherwise drive 2.
        /// </summary>
        public string WarningInfo
        {
            get
            {
                string warningInfo = LocaleMgr.Instance.LookupString("I_UNDERSTAND_CONFIGURE_btn");
                if (IsCheckedJBOD)
                {
                    if (!ShowDrive1 || !ShowDrive2)
                    {
                        String deletedDriveInfo = ShowDrive1 ? LocaleMgr.Instance.LookupString("DRIVE_1_hdr") : LocaleMgr.Instance.LookupString("DRIVE_2_hdr");
                        warningInfo = string.Format(LocaleMgr.Instance.LookupString("I_UNDERSTAND_CONFIGURE_DRIVE_X_btn"), deletedDriveInfo);

                    }
                }
                return warningInfo;
            }
        }

        /// <summary>
        /// Call after the device state changes. Setting CanConfigureDrive to false also raises
        /// CanExecuteChanged, so the configure command stays disabled until the view sets the flag
        /// again.
        /// </summary>
        public void UpdateViewModel()
        {
           CanConfigureDrive = false;
           NotifyPropertyChanged(() => WillReconfigureDrive);
           NotifyPropertyChanged(() => CanConfigureDrive);
           NotifyPropertyChanged(() => IsEnabled);
           NotifyPropertyChanged(() => Configuration);
           NotifyPropertyChanged(()=> ShowDrive1);
           NotifyPropertyChanged(()=> ShowDrive2);
           NotifyPropertyChanged(()=> WarningInfo);
        }
        #endregion Helper Functions
    }
}

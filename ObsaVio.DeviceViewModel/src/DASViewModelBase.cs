using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using MVVM;
using System.Configuration;
using ObsaVio.DevicePlugin;

namespace ObsaVio.DeviceViewModel
{
    /// <summary>
    /// ViewModel Base for All Direct Attached Storage (DAS) Devices
    /// </summary>
    public abstract class DASViewModelBase : ObservableObject, IDASViewModel
    {
        /// <summary>
        /// Result code from LockAndDismountVolume for a volume in use. Eject stops on it, and the
        /// completion handler shows the drive-in-use error.
        /// </summary>
        private const int MAC_ERROR_FILEBUSY = 30;

        /// <summary>
        /// Kept sorted. It is also the lock object shared by RefreshFileSystems and the eject
        /// worker.
        /// </summary>
        private readonly List<IFileSystemViewModel> WorkingSet;
        protected IFileSystemViewModel _selectedFileSystem;

        protected readonly List<IDeviceCapability> DeviceCapabilities;
        protected IDeviceCapability _selectedCapability;
        protected IDeviceCapability _selectedSecurityCapability;
        protected IDeviceCapability _selectedUtilityCapability;
        protected bool _isSelected;
        protected string _deviceUniqueID;

        /// <summary>
        /// The order of the Add calls below is the order of Capabilities, which decides which
        /// enabled capability becomes the default selection.
        /// </summary>
        public DASViewModelBase(IDeviceModel model)
        {
            DeviceModel = model;
            // Either cast can yield null. Without an Apollo model no capabilities are added and no
            // volumes are enumerated.
            ApolloDeviceModel = model as IApolloDeviceModel;
            InterlakenDeviceModel = model as IInterlakenDeviceModel;
            WorkingSet = new List<IFileSystemViewModel>();
            DeviceCapabilities = new List<IDeviceCapability>();

            if (ApolloDeviceModel != null)
            {
                AddDriveUnlockCapability();
                AddDriveLockedOutCapability();
                AddSetSecurityCapability();
                AddChangeSecurityCapability();
                // When IsTBTConnection is true, diagnostics, security, sleep and erase pages are
                // all left out.
                if (!ApolloDeviceModel.IsTBTConnection)
				{
                	AddDiagnosticsCapability();
            	}

                // Mismatch and RAID pages are added only when the model is also an Interlaken
                // device.
                if (InterlakenDeviceModel != null)
                {
                    AddDriveMismatchedCapability();
                    AddRAIDCapability();
                }

                if (!ApolloDeviceModel.IsTBTConnection)
                {
					///DE13749 Start
					///Check if security settings is enabled
					if (ConfigurationManager.AppSettings["SecuritySettings"] == "true")
					{
						if (ApolloDeviceModel.IsEncrypted)
						{
							AddSecurityCapability();
						}
						else if (ApolloDeviceModel is IInterlakenDeviceModel)
						{
							string productId = ApolloDeviceModel.ProductID;
							if ((productId == "0A10" || productId == "25F6"))
							{
								AddSecurityCapability();
							}
						}
					}

					// The sleep timer is left out for these three product IDs. Erase is added
					// regardless.
					if (ApolloDeviceModel.ProductID != "25F3" && ApolloDeviceModel.ProductID != "264F" && ApolloDeviceModel.ProductID != "2680")
					{
						AddSleepCapability();
					}
					AddDriveEraseCapability();
					///DE13749 End
                }

				// Registration depends only on this setting, compared as exactly "true", and is
				// not limited by IsTBTConnection.
				if (ConfigurationManager.AppSettings["DeviceRegistration"] == "true")
				{
                	AddDriveRegistrationCapability();
				}
            }

            // Runs even without an Apollo model; in that case it only raises the change
            // notifications.
            RefreshFileSystems();
        }

        //Protected Functions to Add Capabilities
        protected virtual void AddRAIDCapability()
        {
            DeviceCapabilities.Add(new DASRAIDViewModels.DASRAID2BayViewModel(this));
        }

        protected virtual void AddDriveEraseCapability()
        {
            DeviceCapabilities.Add(new DASDriveEraseViewModel(this));
        }

        protected virtual void AddDriveMismatchedCapability()
        {
            DeviceCapabilities.Add(new DASDriveMismatchedViewModel(this));
        }

        protected virtual void AddDiagnosticsCapability()
        {
            DeviceCapabilities.Add(new DASDiagnosticsViewModel(this));
        }

        protected virtual void AddDriveRegistrationCapability()
		{
            DeviceCapabilities.Add(new DASRegistrationViewModel(this));
        }

        protected virtual void AddDriveLockedOutCapability()
        {
            DeviceCapabilities.Add(new DASDriveLockedOutViewModel(this));
        }

        protected virtual void AddDriveUnlockCapability()
        {
            DeviceCapabilities.Add(new DASUnlockViewModel(this));
        }

        protected virtual void AddSleepCapability()
        {
            DeviceCapabilities.Add(new DASSleepTimerViewModel(this));
        }

        protected virtual void AddSetSecurityCapability()
        {
            DeviceCapabilities.Add(new DASSetSecurityViewModel(this));
        }

        protected virtual void AddChangeSecurityCapability()
        {
            DeviceCapabilities.Add(new DASChangeSecurityViewModel(this));
        }

        protected virtual void AddSecurityCapability()
        {
            DeviceCapabilities.Add(new DASSecurityViewModel(this));
        }

        #region IComparable<IDeviceViewModel> Members

        /// <summary>
        /// Sorts the collection of specified ViewModels using the DeviceUniqueID property as the 
        /// sorting criteria.
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        public virtual int CompareTo(IDeviceViewModel b)
        {
            // A null argument sorts before this instance. This instance's DeviceUniqueID must be
            // non-null. The comparison is culture-sensitive.
            if (b == null)
                return 1;

            return DeviceUniqueID.CompareTo(b.DeviceUniqueID);
        }

        #endregion

        #region IEquatable<IDeviceViewModel> Members

        /// <summary>
        /// Used to determine if the device is already represented in a collection using 
        /// DeviceUniqueID as the criteria.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public virtual bool Equals(IDeviceViewModel other)
        {
            if (other == null)
                return false;

            // Equals and GetHashCode both use DeviceUniqueID, so two view models of one device
            // match in collections. This Equals compares ordinally.
            return DeviceUniqueID.Equals(other.DeviceUniqueID);
        }

        /// <summary>
        /// Equatable requires that when Equals() is overridden, GetHashCode must also be overridden
        /// in order to guarantee proper functionality when determining if a device is already represented
        /// in the collection.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return DeviceUniqueID.GetHashCode();
        }

        #endregion

        #region IDASViewModel Members

        public IAppDataModel AppDataModel { get; set; }

        #endregion

        #region IDeviceViewModel Members

        public IDeviceModel DeviceModel { get; set; }

        public IApolloDeviceModel ApolloDeviceModel { get; private set; }

        public IInterlakenDeviceModel InterlakenDeviceModel { get; private set; }

        /// <summary>
        /// Used to determine if the LED Controller is supported and visible
        /// </summary>
        public virtual bool IsLEDSupported
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Name of Device (Line 1 of 2 if DeviceNameLine1/2 supported)
        /// </summary>
        public virtual string DeviceNameLine1
        {
            get
            {
                return DeviceName;
            }
        }

        /// <summary>
        /// Name of Device (Line 2 of 2; Optional)
        /// </summary>
        public virtual string DeviceNameLine2
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Name of Device as it should appear to users
        /// </summary>
        public virtual string FriendlyName
        {
            get
            {
                // Labels of all file systems joined by commas, or an empty string when there are
                // none. Example: "Data" and "Backup" give "Data,Backup".
                return string.Join(",", FileSystems.Select(x => x.Label));
            }
        }

        /// <summary>
        /// Returns an image of the Front Facing device
        /// </summary>
        public virtual Uri DeviceImageFrontFacing
        {
            get
            {
                return DeviceImage;
            }
        }

        /// <summary>
        /// Device Image used when device is selected; by default, this is the same
        /// as the DeviceImage. Use this if the look changes when selected
        /// </summary>
        public virtual Uri SelectedDeviceImage
        {
            get
            {
                return DeviceImage;
            }
        }

        /// <summary>
        /// Collection of logical drives on the physical device; used for drives
        /// that include RAID configurations where a single device contains multiple
        /// drives
        /// </summary>
        public virtual IEnumerable<IFileSystemViewModel> FileSystems
        {
            get
            {
                // Returns the live working list, not a copy. Callers enumerating it can collide
                // with RefreshFileSystems unless they lock on it.
                return WorkingSet;
            }
        }

        public virtual IFileSystemViewModel SelectedFileSystem
        {
            get
            {
                return _selectedFileSystem;
            }
            set
            {
                _selectedFileSystem = value;
                NotifyPropertyChanged(() => SelectedFileSystem);
            }
        }

        /// <summary>
        /// Collection of supported capability ViewModels
        /// </summary>
        public virtual IEnumerable<IDeviceCapability> Capabilities
        {
            get
            {
                return DeviceCapabilities;
            }
        }

        /// <summary>
        /// SelectedCapability holds the currently selected capability ViewModel
        /// </summary>
        public IDeviceCapability SelectedCapability
        {
            get
            {
                return _selectedCapability;
            }
            set
            {
                _selectedCapability = value;
                NotifyPropertyChanged(() => SelectedCapability);
            }
        }

        public IDeviceCapability SelectedSecurityCapability
        {
            get
            {
                // While locked, a selected page that has turned invisible is dropped, and the
                // first enabled one is picked lazily. So this getter can change state, and it
                // returns null when no security page is enabled.
                if (IsLocked)
                {
                    if (_selectedSecurityCapability != null)
                    {
                        if (!_selectedSecurityCapability.IsVisible)
                        {
                            _selectedSecurityCapability = null;
                        }
                    }
                }

                if (_selectedSecurityCapability == null)
                {
                    _selectedSecurityCapability = SecurityCapabilities.FirstOrDefault(x => x.IsEnabled);
                }
                
                return _selectedSecurityCapability;
            }
            set
            {
                // Setting this also sets SelectedCapability, so whichever of the security or
                // utility setters runs last decides the main selection.
                SelectedCapability = value;
                _selectedSecurityCapability = value;
                NotifyPropertyChanged(() => SelectedSecurityCapability);
            }
        }

        public IDeviceCapability SelectedUtilityCapability
        {
            get
            {
                // Same lazy reselection as the security getter, applied to the utility pages.
                if (IsLocked)
                {
                    if (_selectedUtilityCapability != null)
                    {
                        if (!_selectedUtilityCapability.IsVisible)
                        {
                            _selectedUtilityCapability = null;
                        }
                    }
                }

                if (_selectedUtilityCapability == null)
                {
                    _selectedUtilityCapability = UtilityCapabilities.FirstOrDefault(x => x.IsEnabled);
                }

                return _selectedUtilityCapability;
            }
            set
            {
                SelectedCapability = value;
                _selectedUtilityCapability = value;
                NotifyPropertyChanged(() => SelectedUtilityCapability);
            }
        }

        /// <summary>
        /// Return All Security Capabilities (such as Change Drive Security)
        /// </summary>
        public virtual IEnumerable<IDeviceCapability> SecurityCapabilities
        {
            get
            {
                // Kind is tested as flags, so a Kind carrying both bits appears in both the
                // security and utility lists.
                return Capabilities.Where(x => (x.Kind & DeviceCapabilityKind.Security) == DeviceCapabilityKind.Security);
            }
        }

        /// <summary>
        /// Return All Utility Capabilities (such as Sleep, Diagnose, etc.)
        /// </summary>
        public virtual IEnumerable<IDeviceCapability> UtilityCapabilities
        {
            get
            {
                return Capabilities.Where(x => (x.Kind & DeviceCapabilityKind.Utility) == DeviceCapabilityKind.Utility);
            }
        }

        /// <summary>
        /// Determines if the Device ViewModel is currently selected
        /// </summary>
        public virtual bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                NotifyPropertyChanged(() => IsSelected);
                NotifyPropertyChanged(() => DeviceImage);
                NotifyPropertyChanged(() => SelectedDeviceImage);
            }
        }

        public virtual bool IsLocked
        {
            get
            {
                try
                {
                    // Any exception reading the lock state is logged and reported as unlocked.
                    return ApolloDeviceModel.IsLocked;
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex.Message);
                }

                return false;
            }
            // Assignments are ignored; the value always comes from the device model.
            set	{}
        }

        public virtual bool IsLockedOut
        {
            get
            {
                bool isLockedOut = false;

                try
                {
                    // Any exception is logged and reported as not locked out.
                    isLockedOut = ApolloDeviceModel.IsLockedOut;
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex.Message);
                }

                return isLockedOut;
            }
        }

        public virtual string SerialNumber
        {
            get
            {
                return DeviceModel.SerialNumber;
            }
        }

        public virtual string DeviceUniqueID
        {
            get
            {
                // Cached after the first non-empty value. A null or empty result is read again on
                // every access.
                if (String.IsNullOrEmpty(_deviceUniqueID))
                {
                    _deviceUniqueID = DeviceModel.DeviceUniqueID;
                }
                return _deviceUniqueID;
            }
        }

        public virtual string ProductID
        {
            get
            {
                return DeviceModel.ProductID;
            }
        }

        public virtual string FirmwareVersion
        {
            get
            {
                return ApolloDeviceModel.FirmwareVersion;
            }
        }

        public virtual bool IsEnabled
        {
            get
            {
                return true;
            }
            set {}
        }

        public virtual bool WaitingForReEnumeration
        {
            get
            {
                // The cast throws InvalidCastException when the Apollo model is not also an
                // IDASDeviceModel. PendingOperation and CompletePendingOperation depend on the
                // same cast.
                return ((IDASDeviceModel)ApolloDeviceModel).WaitingForReEnumeration;
            }
        }

        public virtual bool PendingOperation
        {
            get
            {
                return ((IDASDeviceModel)ApolloDeviceModel).PendingOperation;
            }
        }

        public virtual void CompletePendingOperation(IAppDataModel model)
        {
            ((IDASDeviceModel)ApolloDeviceModel).CompletePendingOperation(model);
        }

        /// <summary>
        /// Hold the total capacity of the physical device. This is not the free space but the total
        /// number of bytes on the device; includes all RAID drives (if applicable) and any reserved
        /// space for partitioning.
        /// </summary>
        public virtual ulong Capacity
        {
            get
            {
                return DeviceModel.Capacity;
            }
        }

        /// <summary>
        /// Hide eject with rack mount configs
        /// </summary>
        public bool CanEjectDevice
        {
            get {
                // Also the CanExecute of EjectCommand, so eject is disabled whenever
                // IsTBTConnection is true.
                return !ApolloDeviceModel.IsTBTConnection;
            }
        }

        /// <summary>
        /// Resfresh the Badges that may be displayed (usually File Systems, but in the case of
        /// RAID drives this may include Drives as well)
        /// </summary>
        public virtual void RefreshBadges()
        {
            RefreshFileSystems();

            NotifyPropertyChanged(() => FriendlyName);
            NotifyPropertyChanged(() => IsEnabled);
            NotifyPropertyChanged(() => IsLocked);
            NotifyPropertyChanged(() => Capacity);
        }

        /// <summary>
        /// Refreshes the File Systems and SelectedFileSystem. Refreshses the DeviceSystemViewModel
        /// FileSystem collection if possible by using a Lock to prevent multiple threads from
        /// attempting to refresh simultaneously.
        /// </summary>
        public virtual void RefreshFileSystems()
        {
            ///DE16468 - Thread-safe block
            if (ApolloDeviceModel != null)
            {
                #region DE16468 - Refresh File Systems
                // TryEnter skips the refresh entirely, rather than waiting, while another thread
                // holds the list for a refresh or an eject. The notifications below are still
                // raised.
                if (System.Threading.Monitor.TryEnter(WorkingSet))
                {
                    try
                    {
                        // Cleared before enumerating, so if reading the volumes throws, the list
                        // stays empty.
                        WorkingSet.Clear();
                        var volumeList = new List<IFileSystemViewModel>(((IDASDeviceModel)ApolloDeviceModel).Volumes.Select(x => new DASFileSystemViewModel(x)));

                        foreach (var item in volumeList)
			            {
			                // BinarySearch with insertion at ~index keeps the list sorted and
			                // drops items that compare equal, so the items must be comparable.
			                // Example: a result of -3 inserts at index 2.
			                int index = WorkingSet.BinarySearch(item);
                            if (index < 0)
                            {
                                WorkingSet.Insert(~index, item);
                            }
			            }
                    }
                    catch (Exception ex)
                    {
                        Console.Error.WriteLine(ex.Message);
                    }
                    finally
                    {
						/// Must always release the object or will cause deadlocks.
						System.Threading.Monitor.Exit(WorkingSet);
                    }
                }
                #endregion
            }
            
            // Raised whether or not the refresh ran.
            NotifyPropertyChanged(() => FileSystems);
            NotifyPropertyChanged(() => SelectedFileSystem);
            NotifyPropertyChanged(() => FriendlyName);
		}
        #endregion

        #region Default Functionality (available for override)

        /// <summary>
        /// UpdateViewModels is called to enumerate capabilities and update their state
        /// based on the current state of the device. E.g.: check Locked State, etc.
        /// </summary>
        public virtual void UpdateViewModel()
        {
            // Each capability is updated first, so IsEnabled reflects the current device state
            // before a default is chosen below.
            foreach (IDeviceCapability capability in Capabilities)
            {
                capability.UpdateViewModel();
            }

            //Update BadgeMenu (Drive Menu) states
            RefreshBadges();

            //if current view is one of unlocking capabilities, it is
            //safe to set a new one if the drive is enabled
            if (SelectedCapability == null
                || SelectedCapability is DASUnlockViewModel
                || SelectedCapability is DASDriveLockedOutViewModel
                || SelectedCapability is DASSetSecurityViewModel
                || SelectedCapability is DASChangeSecurityViewModel)
            {
				// Each of these can be null when no capability of its kind is enabled.
				SelectedUtilityCapability = UtilityCapabilities.FirstOrDefault(x => x.IsEnabled);
                SelectedSecurityCapability = SecurityCapabilities.FirstOrDefault(x => x.IsEnabled);
                //Both setters above also set SelectedCapability: the first enabled capability is set last
                SelectedCapability = Capabilities.FirstOrDefault(x => x.IsEnabled);
            }
        }

        /// <summary>
        /// Device Thread that is used to eject the device on another thread.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDriveEject(object sender, DoWorkEventArgs e)
        {
            // Starts as success (0). A busy volume replaces it with the busy code; otherwise
            // EjectDrive's return value is used. An exception leaves the last value set.
            e.Result = 0; //Success
            try
            {
                //Must make sure that the list cannot be changed during the iteration of the
                //collection... if it does, an exception will be thrown.
                lock (WorkingSet)
                {
                    // FileSystems is the working list itself, iterated under the same lock that
                    // RefreshFileSystems tries to take.
                    foreach (var fs in FileSystems)
                    {
                        int result = fs.LockAndDismountVolume();
                        if (result == MAC_ERROR_FILEBUSY)
                        {
                            e.Result = result;
                            return; //Prevent unneccessarily passing over the rest of the volumes, and ejecting a drive in use!
                        }
                    }
                }
                
                e.Result = ApolloDeviceModel.EjectDrive();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
            }
            finally 
            {
                // Runs on the worker thread. EnableUI is called again in the completion handler.
                AppDataModel.EnableUI();
            }
        }

        /// <summary>
        /// Device Thread that fires when the Device Eject has completed; this handles any
        /// error conditions to be presented to the user interface.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDriveEjectCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            AppDataModel.EnableUI();

            // Only the busy code leads to a dialog. Other results from EjectDrive are not shown.
            if (e.Result is int && ((int)e.Result) == MAC_ERROR_FILEBUSY)
            {        
                // The dialog is queued through the Dispatcher, and any exception while showing it
                // is swallowed.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        AppDataModel.ShowDialog(new ErrorViewModel(AppDataModel.ApplicationTitle, LormeVia.LocaleMgr.Instance.LookupString("GENERIC_ERROR_DRIVEINUSE", null)));
                    }
                    catch
                    { }
                }));
            }
        }

        /// <summary>
        /// Generic handler of the Eject Device command; generally, each device
        /// will implement this much the same way, unless they support multiple
        /// logical drives on a single device. If so, that device will need to
        /// override this method.
        /// </summary>
        protected virtual void EjectDevice()
        {
            // The UI is disabled before the worker starts. The worker and its completion handler
            // both re-enable it.
            AppDataModel.DisableUI();

            BackgroundWorker worker = new BackgroundWorker();

            worker.WorkerSupportsCancellation = false;
            worker.DoWork += new DoWorkEventHandler(OnDriveEject);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnDriveEjectCompleted);
            // OnDriveEject runs on a thread-pool thread. RunWorkerCompleted is raised on the
            // synchronization context captured here, if there is one.
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Generic Eject Command Handler
        /// </summary>
        protected ICommand ejectCommand;
        public virtual ICommand EjectCommand
        {
            get
            {
                if (ejectCommand == null)
                {
                    ejectCommand = new RelayCommand(
                        (param) =>
                        {
                            EjectDevice();
                        },
                        (param) => {
                            return CanEjectDevice;
                        });
                }
                return ejectCommand;
            }
        }

        /// <summary>
        /// Generic handler of the Select Device command; generally, each device
        /// will implement this much the same way. If a device requires different
        /// handling it will need to override this method.
        /// </summary>
        protected virtual void SelectDevice()
        {

        }

        /// <summary>
        /// Generic Select Command Handler
        /// </summary>
        protected ICommand selectCommand;
        public virtual ICommand SelectCommand
        {
            get
            {
                if (selectCommand == null)
                {
                    // Has no CanExecute, so the command is always enabled. The base SelectDevice
                    // does nothing.
                    selectCommand = new RelayCommand(
                        (param) =>
                        {
                            SelectDevice();
                        });
                }
                return selectCommand;
            }
        }
        #endregion

        /// <summary>
        /// Device Specific Items; requires concrete implementation of this class
        /// to provide a Device Name (such as "My Passport Ultra") and image of
        /// this particular device
        /// </summary>
        public abstract string DeviceName { get;}
        public abstract Uri DeviceImage { get;}
    }
}

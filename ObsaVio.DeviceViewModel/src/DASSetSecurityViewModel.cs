/*
 * View model for the capability that puts a password on a device, exposing password, confirmation,
 * hint and consent fields to data binding along with validation through IDataErrorInfo. Each field
 * setter raises change notifications for the values derived from it and re-queries the
 * set-password command, so the command becomes runnable only once the two entries match and the
 * consent box is checked. Running the command calls SetPassword, which may first write an unlocker
 * CD image to the device. It then stores the hint and a fresh GUID on the device model, sets the
 * password, and reports success or failure in a dialog.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq.Expressions;
using System.Reflection;
using System.Security.Policy;
using MVVM;
using LormeVia;

namespace ObsaVio.DeviceViewModel
{
    public class DASSetSecurityViewModel : DeviceCapabilityBase, IDataErrorInfo
    {
        protected bool _setAutoUnlock = false;
        protected string _hint = string.Empty;
        protected bool _iUnderstand = false;
        protected string _password;
        protected string _passwordVerify;

        public DASSetSecurityViewModel(DevicePlugin.IDeviceViewModel model) : base(model) { }

        #region IDeviceCapability Interface
        public override string CapabilityName
        {
            get { return LocaleMgr.Instance.LookupString("SET_SECURITY_tab"); }
        }

        public override Uri CapabilityImage
        {
            get { return null; }
        }

        public override Uri CapabilityImageSelected
        {
            get { return null; }
        }

        public override DevicePlugin.DeviceCapabilityKind Kind
        {
            get { return DevicePlugin.DeviceCapabilityKind.SetSecurity; }
        }

        /// <summary>
        /// The tab is available only while the device has no security set, is not locked and is not
        /// flagged as mismatched.
        /// </summary>
        public override bool IsEnabled
        {
            get { return !this.Model.ApolloDeviceModel.IsSecuritySet && !this.Model.ApolloDeviceModel.IsLocked && !this.Model.ApolloDeviceModel.IsSecurityMismatched; }
        }

        public override bool IsVisible
        {
            get { return true; }
            set { }
        }
        #endregion

		public bool ShowNotConfiguredMessage
		{
			get { return Model.ApolloDeviceModel.HasAnyDummyDiskLUN; }
		}
		/// <summary>
		/// Not-configured takes priority over JBOD, so at most one of these two messages shows, and
		/// ShowSetSecurityUI is true only when neither does.
		/// </summary>
		public bool ShowJBODMessage
        {
            get { return Model.ApolloDeviceModel.HasAnyJBODDiskLUN && !ShowNotConfiguredMessage; }
        }
        public bool ShowSetSecurityUI
		{
			get { return !ShowNotConfiguredMessage && !ShowJBODMessage; }
		}
		public bool SetAutoUnlock
        {
            get { return _setAutoUnlock; }
            set 
            { 
				_setAutoUnlock = value;
				NotifyPropertyChanged(() => SetAutoUnlock);
            }
        }

        public bool IUnderstand
        {
            get { return _iUnderstand; }
            // Checking or unchecking consent changes CanSetPassword, so the command's can-execute
            // state is refreshed here.
            set 
            { 
				_iUnderstand = value;
				NotifyPropertyChanged(() => IUnderstand);
				NotifyPropertyChanged(() => IsInvalidPassword);
				NotifyPropertyChanged(() => DisablePasswordLengthNote);
				SetPasswordCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Both entries must be non-empty and identical, and consent must be given. For example,
        /// "abc"/"abc" with IUnderstand true enables the command, but "abc"/"" or an unchecked box
        /// does not.
        /// </summary>
        public bool CanSetPassword
        {
			get { return !string.IsNullOrEmpty(Password) && !string.IsNullOrEmpty(PasswordVerify) && !IsInvalidPassword && IUnderstand; }
        }

        /// <summary>
        /// Reports a mismatch only when both entries are filled. "abc" against "abd" gives true,
        /// while "abc" against null gives false, so no error shows while the user is still typing
        /// the confirmation.
        /// </summary>
        public bool IsInvalidPassword
        {
            get { return !string.IsNullOrEmpty(Password) && !string.IsNullOrEmpty(PasswordVerify) && !string.Equals(Password, PasswordVerify); }
        }

        public bool DisablePasswordLengthNote
        {
			get { return !IsInvalidPassword; }
        }

        #region IDataErrorInfo
        public string Error
        {
            get { return null;  }
        }

        /// <summary>
        /// Both password boxes return the same error key, "IsInvalidPassword", when the entries
        /// differ. Every other property name returns null, meaning no error.
        /// </summary>
        public string this[string name]
        {
            get
            {
                string errorMessage = null;

                if (name == "Password" || name == "PasswordVerify")
                {
                    if (this.IsInvalidPassword)
                    {
                        errorMessage = "IsInvalidPassword";
                    }
                }

                return errorMessage;
            }
        }
        #endregion

        public string User
        {
            get { return Environment.UserName; }
        }

        public string Hint
        {
			get { return _hint; }
            set 
            { 
				_hint = value; 
				NotifyPropertyChanged(() => Hint);
            }
        }

        public string Password
        {
            get { return _password; }
            // PasswordVerify is notified too, so the bound validation on both boxes runs again
            // whenever either entry changes.
            set
            {
                _password = value;
				NotifyPropertyChanged(() => Password);
                NotifyPropertyChanged(() => PasswordVerify);
				NotifyPropertyChanged(() => IsInvalidPassword);
				NotifyPropertyChanged(() => DisablePasswordLengthNote);
				SetPasswordCommand.RaiseCanExecuteChanged();
            }
        }

        public string PasswordVerify
        {
            get { return _passwordVerify; }
            set
            {
                _passwordVerify = value;
				NotifyPropertyChanged(() => Password);
                NotifyPropertyChanged(() => PasswordVerify);
				NotifyPropertyChanged(() => IsInvalidPassword);
				NotifyPropertyChanged(() => DisablePasswordLengthNote);
                SetPasswordCommand.RaiseCanExecuteChanged();
            }
        }

        #region Security
        protected RelayCommand setPasswordCommand = null;
        /// <summary>
        /// Only a device whose PasswordLength is 32 proceeds. A length of 0 and any other value
        /// each show their own error dialog, and exceptions are caught, shown as the generic
        /// not-set dialog and written to standard error.
        /// </summary>
        protected virtual void SetPassword()
        {
            try
            {
                if (Model.ApolloDeviceModel.PasswordLength == 32) 
                {
                    // Make sure the unlocker CD is present on the drive.
                    if (Model.ApolloDeviceModel.IsCDROMSupported)
                    {
                        // Clears the CD-ROM disable flag before any image check or write below.
                        Model.ApolloDeviceModel.DisableCDROM = false;

						if(Model.ApolloDeviceModel is ObsaVio.DevicePlugin.IInterlakenDeviceModel)
						{
							bool SetupCDSlot1 = Model.InterlakenDeviceModel.IsCDROMValid(0);
							bool SetupCDSlot2 = Model.InterlakenDeviceModel.IsCDROMValid(1);
							// If both slots hold drives but only one has a valid CD image,
							// DuplicateCDROM is called with the index of the valid slot. When both
							// slots are valid, or a slot has no drive, neither call is made.
							if ((Model.InterlakenDeviceModel.HasPhysicalDriveInSlot1 && Model.InterlakenDeviceModel.HasPhysicalDriveInSlot2)
								&& (SetupCDSlot1 && !SetupCDSlot2))
							{
								//HDDs in Slots 1 and 2, but CDROM only in Slot 1
								Model.InterlakenDeviceModel.DuplicateCDROM(0);
							}
							if ((Model.InterlakenDeviceModel.HasPhysicalDriveInSlot1 && Model.InterlakenDeviceModel.HasPhysicalDriveInSlot2)
								&& (!SetupCDSlot1 && SetupCDSlot2))
							{
								//HDDs in Slots 1 and 2, but CDROM only in Slot 2
								Model.InterlakenDeviceModel.DuplicateCDROM(1);
							}
							if(!SetupCDSlot1 && !SetupCDSlot2)
							{
								//Box is totally bare (no CDROM), inject ourselves
                                String binFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "WDUnlocker.bin");
                                if (File.Exists(binFile))
								{
									// Tries up to 10 writes and sleeps one second after each
									// failure, so a device that never accepts the image blocks
									// this thread for about ten seconds.
									for(int i=0; i<10; ++i)
									{
										if(Model.InterlakenDeviceModel.WriteVirtualCDImage(binFile))
											break;
										else
											System.Threading.Thread.Sleep(1000);
									}
								}
							}
						}
						else
						{
							//Sled: If already injected, skip it
                            if (Model.ApolloDeviceModel.IsTCGDrive && !Model.ApolloDeviceModel.IsCDROMValid(255))
							{
								String LocalUnlockBinFile = Path.Combine(Path.GetTempPath(), Model.DeviceModel.DeviceUniqueID+".bin");
								if(!File.Exists(LocalUnlockBinFile))
								{
									//SetPassword on demand might come before injecting during Auto-lock
                                    LocalUnlockBinFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "WDUnlocker.bin");
								}
								if(File.Exists(LocalUnlockBinFile))
								{
									for(int i=0; i<10; ++i)
									{
										if(Model.ApolloDeviceModel.WriteVirtualCDImage(LocalUnlockBinFile))
											break;
										else
											System.Threading.Thread.Sleep(1000);
									}
								}
							}
						}
                    }

                    // After this step Hint is never null, so the hint is always copied to the
                    // device model.
                    if (Hint == null)
                    {
                        Hint = string.Empty;
                    }

                    if (Hint != null)
                    {
                        Model.ApolloDeviceModel.PasswordHint = Hint;
                    }

                    // A new GUID is generated on every attempt, before the password is set.
                    Model.ApolloDeviceModel.PasswordGUID = Guid.NewGuid().ToString();

                    if (Model.ApolloDeviceModel.SetPassword(Password))
                    {
                        // Clearing consent first disables the command again through the
                        // IUnderstand setter.
                        IUnderstand = false;
                        if (SetAutoUnlock)
                        {
                            // Password and SetAutoUnlock must be read before the reset below
                            // clears them.
                            Model.ApolloDeviceModel.StoreEncryptedPassword(Password, "HKEY_CURRENT_USER\\Software\\ObsaVio\\WD Security\\Credentials\\");
                        }

                        // Resetting through the setters rather than the fields raises
                        // notifications, so the bound UI clears and the command stays disabled.
                        Hint = string.Empty;
                        Password = null;
                        PasswordVerify = null;
                        SetAutoUnlock = false;

                        // Models are refreshed before the success dialog, so IsEnabled for this
                        // tab is re-evaluated against the new security state.
                        if (DeviceViewModel.AppDataModel != null)
                        {
                            DeviceViewModel.AppDataModel.UpdateModels();
                        }
                        if (Model.AppDataModel != null)
                        {
                            Model.AppDataModel.ShowDialog(new InformationViewModel(Model.AppDataModel.ApplicationTitle, LocaleMgr.Instance.LookupString("CHANGE_SECURITY_IS_SET_inf")));
                        }
                    }
                    else if (DeviceViewModel.AppDataModel != null)
                    {
                        DeviceViewModel.AppDataModel.ShowDialog(new ErrorViewModel(DeviceViewModel.AppDataModel.ApplicationTitle, LocaleMgr.Instance.LookupString("CHANGE_SECURITY_IS_NOT_SET_inf")));
                    }
                }
                else if (Model.ApolloDeviceModel.PasswordLength == 0)
                {
                    if (DeviceViewModel.AppDataModel != null)
                    {
                        DeviceViewModel.AppDataModel.ShowDialog(new ErrorViewModel(DeviceViewModel.AppDataModel.ApplicationTitle, LocaleMgr.Instance.LookupString("CHANGE_SECURITY_IS_NOT_SET_inf")));
                    }
                }
                else if (DeviceViewModel.AppDataModel != null)
                {
                    DeviceViewModel.AppDataModel.ShowDialog(new ErrorViewModel(DeviceViewModel.AppDataModel.ApplicationTitle, LocaleMgr.Instance.LookupString("GENERIC_ERROR_NO128BITENCRYPTION")));
                }
            }
            catch (Exception ex)
            {
                if (DeviceViewModel.AppDataModel != null)
                {
                    DeviceViewModel.AppDataModel.ShowDialog(new ErrorViewModel(DeviceViewModel.AppDataModel.ApplicationTitle, LocaleMgr.Instance.LookupString("CHANGE_SECURITY_IS_NOT_SET_inf")));
                }

                Console.Error.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Created lazily on first access. Every setter that calls RaiseCanExecuteChanged reads
        /// this property, so the command exists from the first field change onward.
        /// </summary>
        public virtual RelayCommand SetPasswordCommand
        {
            get
            {
                if (setPasswordCommand == null)
                {
                    setPasswordCommand = new RelayCommand((param) =>
                    {
                        this.SetPassword();
                    },
                    (param) =>
                    {
                        return CanSetPassword;
                    });
                }

                return setPasswordCommand;
            }
        }
        #endregion
    }
}

/*
 * xUnit tests that build plug-in view models the way the PluginHost example does:
 * Program.FindFactory looks up a factory by vendor 1058 and a product ID in the test's base
 * directory, and each view model wraps an in-memory StandInDrive. The tests check which capability
 * pages a drive gets, how the pages split into security and utility lists and which one is
 * selected, that eject dismounts every volume and ejects the drive, that file systems sort by
 * label, that set-security validation gates its command, and that view models are equal and
 * ordered by unique ID. State is changed on the drive and then pushed to the view model with
 * UpdateViewModel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ObsaVio.DevicePlugin;
using ObsaVio.DeviceViewModel;
using ObsaVio.StandIns;
using PluginHost;
using Xunit;

namespace DeviceViewModel.Tests
{
    public class DeviceViewModelTests
    {
        #region helpers

        /// <summary>
        /// The pid argument picks the plug-in, and the drive's own ProductID may differ, as
        /// CapabilitiesFollowTheDrive relies on. A pid with no factory gives null, and the next
        /// line then throws. appData may be null for tests that never eject.
        /// </summary>
        private static IDASViewModel Create(string pid, StandInDrive drive, IAppDataModel appData = null)
        {
            IDeviceViewModelFactory factory = Program.FindFactory(AppDomain.CurrentDomain.BaseDirectory, "1058", pid);
            var viewModel = (IDASViewModel)factory.CreateDeviceViewModel(drive);
            viewModel.AppDataModel = appData;
            return viewModel;
        }

        /// <summary>
        /// Compares pages by short type name; Assert.Equal on the result also checks their order.
        /// </summary>
        private static string[] Names(IEnumerable<IDeviceCapability> capabilities)
        {
            return capabilities.Select(capability => capability.GetType().Name).ToArray();
        }

        /// <summary>
        /// Maps null to null so a missing selection can be asserted with Assert.Null.
        /// </summary>
        private static string NameOf(IDeviceCapability capability)
        {
            return capability == null ? null : capability.GetType().Name;
        }

        #endregion

        /// <summary>
        /// Each product ID loads its own plug-in type. 264C and 264B share a device name.
        /// </summary>
        [Theory]
        [InlineData("2627", "ObsaVio.PID_0x2627.MyPassportViewModel", "GENERIC_DEVICE_MYPASSPORT")]
        [InlineData("264C", "ObsaVio.PID_0x264C.MyPassportViewModel", "GENERIC_DEVICE_EASYSTORE")]
        [InlineData("264B", "ObsaVio.PID_0x264B.MyPassportViewModel", "GENERIC_DEVICE_EASYSTORE")]
        public void MefFindsTheFactoryByVidAndPid(string pid, string viewModelType, string deviceName)
        {
            IDeviceViewModelFactory factory = Program.FindFactory(AppDomain.CurrentDomain.BaseDirectory, "1058", pid);

            IDeviceViewModel viewModel = factory.CreateDeviceViewModel(new StandInDrive(pid, "Data"));

            Assert.Equal(viewModelType, viewModel.GetType().FullName);
            Assert.Equal(deviceName, viewModel.DeviceName);
            // An unknown product ID or a different vendor gives null rather than throwing.
            Assert.Null(Program.FindFactory(AppDomain.CurrentDomain.BaseDirectory, "1058", "9999"));
            Assert.Null(Program.FindFactory(AppDomain.CurrentDomain.BaseDirectory, "1059", pid));
        }

        [Fact]
        public void CapabilitiesFollowTheDrive()
        {
            // Capabilities lists pages whether or not they are visible. The unlock page appears
            // here even though none of these drives is locked, and on such a drive its IsVisible
            // is false.
            string[] usb = Names(Create("2627", new StandInDrive("2627") { IsEncrypted = true }).Capabilities);
            string[] thunderbolt = Names(Create("2627", new StandInDrive("2627") { IsEncrypted = true, IsTBTConnection = true }).Capabilities);
            string[] unencrypted = Names(Create("2627", new StandInDrive("2627")).Capabilities);

            // SecuritySettings=true in the test assembly's App.config adds the security page of an encrypted drive.
            Assert.Equal(new[]
            {
                "DASUnlockViewModel", "DASDriveLockedOutViewModel", "DASSetSecurityViewModel", "DASChangeSecurityViewModel",
                "DASDiagnosticsViewModel", "DASSecurityViewModel", "DASSleepTimerViewModel", "DASDriveEraseViewModel"
            }, usb);
            // Over Thunderbolt, only the four leading security pages remain; the security settings
            // page and every utility page drop out.
            Assert.Equal(new[]
            {
                "DASUnlockViewModel", "DASDriveLockedOutViewModel", "DASSetSecurityViewModel", "DASChangeSecurityViewModel"
            }, thunderbolt);
            Assert.DoesNotContain("DASSecurityViewModel", unencrypted);
            Assert.Contains("DASSleepTimerViewModel", unencrypted);
            // These drives go through the 2627 plug-in but report other product IDs. The sleep
            // timer disappears while erase stays, so the page list follows the drive's ProductID
            // and not the factory's.
            foreach (string productWithoutSleepTimer in new[] { "25F3", "264F", "2680" })
            {
                string[] capabilities = Names(Create("2627", new StandInDrive(productWithoutSleepTimer)).Capabilities);
                Assert.DoesNotContain("DASSleepTimerViewModel", capabilities);
                Assert.Contains("DASDriveEraseViewModel", capabilities);
            }
        }

        [Fact]
        public void SecurityAndUtilityListsAndTheSelectedCapability()
        {
            var drive = new StandInDrive("264C") { IsEncrypted = true };
            IDASViewModel unlocked = Create("264C", drive);
            IDASViewModel locked = Create("264C", new StandInDrive("264C") { IsEncrypted = true, IsSecuritySet = true, IsLocked = true });

            // The pages split by Kind: the pages of kind Security go into this list, and the
            // diagnostics, sleep timer and erase pages, all of kind Utility, go into the next.
            Assert.Equal(new[] { "DASUnlockViewModel", "DASDriveLockedOutViewModel", "DASSetSecurityViewModel", "DASChangeSecurityViewModel", "DASSecurityViewModel" },
                Names(unlocked.SecurityCapabilities));
            Assert.Equal(new[] { "DASDiagnosticsViewModel", "DASSleepTimerViewModel", "DASDriveEraseViewModel" }, Names(unlocked.UtilityCapabilities));
            Assert.Equal("DASSetSecurityViewModel", NameOf(unlocked.SelectedSecurityCapability));
            Assert.Equal("DASDiagnosticsViewModel", NameOf(unlocked.SelectedUtilityCapability));
            // The locked drive, which is not locked out, enables the unlock page. Every utility
            // page requires !IsLocked, so none can be selected and the utility selection is null.
            Assert.Equal("DASUnlockViewModel", NameOf(locked.SelectedSecurityCapability));
            Assert.Null(locked.SelectedUtilityCapability);

            // Once security is set, the update moves the selection from set security to change security.
            drive.SetPassword("secret");
            // The stub's SetPassword sets IsSecuritySet. The change-security page then qualifies
            // (set, unlocked, not mismatched), but the view model only sees this after the update.
            unlocked.UpdateViewModel();

            Assert.Equal("DASChangeSecurityViewModel", NameOf(unlocked.SelectedSecurityCapability));
        }

        [Fact]
        public void EjectDismountsTheVolumesAndEjectsTheDrive()
        {
            var appData = new RecordingAppDataModel();
            // Neither volume is busy, so each dismount and the eject return 0 instead of the busy
            // code 30.
            var drive = new StandInDrive("264B", "Data", "Backup");
            IDASViewModel viewModel = Create("264B", drive, appData);

            Assert.True(viewModel.EjectCommand.CanExecute(null));
            viewModel.EjectCommand.Execute(null);

            // The calls are copied under the list's lock, and only after WaitForEnableUI has
            // returned true.
            Assert.True(appData.WaitForEnableUI());
            string[] calls;
            lock (appData.Calls)
            {
                calls = appData.Calls.ToArray();
            }
            // Only the first two calls are checked; any later calls, such as a model refresh, are
            // not.
            Assert.Equal(new[] { "DisableUI", "EnableUI" }, calls.Take(2));
            Assert.All(drive.VolumeList, volume => Assert.True(volume.IsDismounted));
            Assert.True(drive.IsEjected);
            // A Thunderbolt drive cannot be ejected with this command.
            Assert.False(Create("264B", new StandInDrive("264B") { IsTBTConnection = true }).EjectCommand.CanExecute(null));
        }

        [Fact]
        public void FileSystemsAreOrderedByLabel()
        {
            var appData = new RecordingAppDataModel();
            // There are four volumes with one duplicate label.
            var drive = new StandInDrive("2627", "Photos", "Archive", "Music", "Archive");
            IDASViewModel viewModel = Create("2627", drive, appData);

            // The view model sorts by label and lists "Archive" only once, so three entries
            // remain.
            Assert.Equal(new[] { "Archive", "Music", "Photos" }, viewModel.FileSystems.Select(fs => fs.Label));
            Assert.Equal("Archive,Music,Photos", viewModel.FriendlyName);

            drive.VolumeList.Add(new StandInVolume("Backup"));
            viewModel.UpdateViewModel();

            // The volume added directly to the stub's list appears only after the update, sorted
            // between Archive and Music.
            Assert.Equal("Archive,Backup,Music,Photos", viewModel.FriendlyName);
        }

        [Fact]
        public void SetSecurityValidatesThePasswords()
        {
            // Even an unencrypted drive has exactly one set-security page.
            IDASViewModel viewModel = Create("2627", new StandInDrive("2627"));
            var setSecurity = viewModel.Capabilities.OfType<DASSetSecurityViewModel>().Single();
            var changed = new List<string>();
            int canExecuteChanged = 0;
            setSecurity.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
            setSecurity.SetPasswordCommand.CanExecuteChanged += (sender, e) => canExecuteChanged++;

            setSecurity.Password = "first";
            setSecurity.PasswordVerify = "second";

            Assert.True(setSecurity.IsInvalidPassword);
            // Both password fields report the same error key, and the hint reports no error.
            Assert.Equal("IsInvalidPassword", ((IDataErrorInfo)setSecurity)["Password"]);
            Assert.Equal("IsInvalidPassword", ((IDataErrorInfo)setSecurity)["PasswordVerify"]);
            Assert.Null(((IDataErrorInfo)setSecurity)["Hint"]);
            Assert.False(setSecurity.SetPasswordCommand.CanExecute(null));
            Assert.Contains("IsInvalidPassword", changed);
            // The two password assignments raised CanExecuteChanged twice in total.
            Assert.Equal(2, canExecuteChanged);

            setSecurity.PasswordVerify = "first";

            Assert.False(setSecurity.IsInvalidPassword);
            Assert.Null(((IDataErrorInfo)setSecurity)["Password"]);
            // Matching passwords alone do not set security: the user must acknowledge it first.
            Assert.False(setSecurity.SetPasswordCommand.CanExecute(null));

            setSecurity.IUnderstand = true;

            Assert.True(setSecurity.SetPasswordCommand.CanExecute(null));
        }

        [Fact]
        public void DeviceViewModelsAreEqualAndOrderedByUniqueID()
        {
            IDASViewModel first = Create("2627", new StandInDrive("2627") { DeviceUniqueID = "A-1" });
            IDASViewModel sameDrive = Create("264C", new StandInDrive("264C") { DeviceUniqueID = "A-1" });
            IDASViewModel second = Create("264B", new StandInDrive("264B") { DeviceUniqueID = "B-2" });

            // The view models come from different plug-ins but share one unique ID, so they are
            // equal and hash alike; product and type do not matter.
            Assert.True(first.Equals(sameDrive));
            Assert.Equal(first.GetHashCode(), sameDrive.GetHashCode());
            Assert.False(first.Equals(second));
            Assert.False(first.Equals(null));
            // "A-1" orders before "B-2", and any view model orders after null.
            Assert.True(first.CompareTo(second) < 0);
            Assert.True(first.CompareTo(null) > 0);
            var list = new List<IDeviceViewModel> { second, first };
            list.Sort();
            Assert.Same(first, list[0]);
        }
    }
}

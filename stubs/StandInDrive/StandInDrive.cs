// Stand-in for the drive (a USB device, which is not here): an in-memory single-drive model with
// settable state, for the start (examples/PluginHost) and the tests. It never touches hardware.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ObsaVio.DevicePlugin;

namespace ObsaVio.StandIns
{
    public class StandInDrive : IApolloDeviceModel, IDASDeviceModel
    {
        private const int FileBusy = 30;

        public StandInDrive(string productId, params string[] volumeLabels)
        {
            ProductID = productId;
            DeviceUniqueID = "USB\\VID_1058&PID_" + productId + "\\STANDIN" + productId;
            SerialNumber = "STANDIN" + productId;
            FirmwareVersion = "1012";
            Capacity = 2000398934016;
            PasswordLength = 32;
            IsCDROMSupported = true;
            VolumeList = volumeLabels.Select(label => new StandInVolume(label)).ToList();
        }

        #region IDeviceModel

        public string DeviceUniqueID { get; set; }

        public string SerialNumber { get; set; }

        public string ProductID { get; set; }

        public ulong Capacity { get; set; }

        #endregion

        #region IApolloDeviceModel

        public string FirmwareVersion { get; set; }

        public bool IsTBTConnection { get; set; }

        public bool IsEncrypted { get; set; }

        public bool IsTCGDrive { get; set; }

        public bool IsLocked { get; set; }

        public bool IsLockedOut { get; set; }

        public bool IsSecuritySet { get; set; }

        public bool IsSecurityMismatched { get; set; }

        public bool HasAnyDummyDiskLUN { get; set; }

        public bool HasAnyJBODDiskLUN { get; set; }

        public bool QuickDriveTestInProgress { get; set; }

        public bool ExtendedDriveTestInProgress { get; set; }

        public bool IsRAIDConfiguring { get; set; }

        public int PasswordLength { get; set; }

        public string PasswordHint { get; set; }

        public string PasswordGUID { get; set; }

        public string Password { get; private set; }

        public bool SetPassword(string password)
        {
            Password = password;
            IsSecuritySet = !string.IsNullOrEmpty(password);
            return true;
        }

        public string StoredPasswordKey { get; private set; }

        public void StoreEncryptedPassword(string password, string registryKey)
        {
            StoredPasswordKey = registryKey;
        }

        public bool IsCDROMSupported { get; set; }

        public bool DisableCDROM { get; set; }

        public string CDROMImage { get; private set; }

        public bool IsCDROMValid(byte slot)
        {
            return CDROMImage != null;
        }

        public bool WriteVirtualCDImage(string imagePath)
        {
            if (!File.Exists(imagePath))
            {
                return false;
            }

            CDROMImage = imagePath;
            return true;
        }

        public bool IsEjected { get; private set; }

        public int EjectDrive()
        {
            if (VolumeList.Any(volume => volume.IsBusy))
            {
                return FileBusy;
            }

            IsEjected = true;
            return 0;
        }

        #endregion

        #region IDASDeviceModel

        public List<StandInVolume> VolumeList { get; private set; }

        public IEnumerable<IVolumeModel> Volumes
        {
            get { return VolumeList; }
        }

        public bool WaitingForReEnumeration { get; set; }

        public bool PendingOperation { get; set; }

        public void CompletePendingOperation(IAppDataModel model)
        {
            PendingOperation = false;
        }

        #endregion
    }
}

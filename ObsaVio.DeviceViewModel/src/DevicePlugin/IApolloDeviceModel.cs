namespace ObsaVio.DevicePlugin
{
    /// <summary>
    /// Model of a drive with security, diagnostics and a virtual unlocker CD.
    /// </summary>
    public interface IApolloDeviceModel : IDeviceModel
    {
        #region State

        string FirmwareVersion { get; }

        bool IsTBTConnection { get; }

        bool IsEncrypted { get; }

        bool IsTCGDrive { get; }

        bool IsLocked { get; }

        bool IsLockedOut { get; }

        bool IsSecuritySet { get; }

        bool IsSecurityMismatched { get; }

        bool HasAnyDummyDiskLUN { get; }

        bool HasAnyJBODDiskLUN { get; }

        bool QuickDriveTestInProgress { get; }

        bool ExtendedDriveTestInProgress { get; }

        /// <summary>
        /// The only state member with a setter, so callers can mark a RAID change in progress.
        /// </summary>
        bool IsRAIDConfiguring { get; set; }

        #endregion

        #region Security

        int PasswordLength { get; }

        string PasswordHint { get; set; }

        string PasswordGUID { get; set; }

        /// <summary>
        /// The result reports success as a bool rather than through an exception.
        /// </summary>
        bool SetPassword(string password);

        void StoreEncryptedPassword(string password, string registryKey);

        #endregion

        #region Unlocker CD

        bool IsCDROMSupported { get; }

        bool DisableCDROM { get; set; }

        /// <summary>
        /// Slots are numbered by byte, the same type DuplicateCDROM takes.
        /// </summary>
        bool IsCDROMValid(byte slot);

        bool WriteVirtualCDImage(string imagePath);

        #endregion

        /// <summary>
        /// Ejects the drive; returns 0 on success or an error code (30: a volume is busy).
        /// </summary>
        int EjectDrive();
    }
}

/*
 * Backs the degraded RAID status page with a rebuild command. CanRebuild uses the two slot
 * statuses on the device model to decide whether a rebuild is possible, and it also serves as the
 * command's can-execute check. When run, the command first copies a valid CD-ROM area from one
 * drive to the other on secured devices that support CD-ROM. It then asks the device to rebuild,
 * and either refreshes all models or shows a localized error. The command is created once and
 * cached.
 */
namespace ObsaVio.DeviceViewModel.DASRAIDViewModels
{
    using System;
    using System.Linq;
    using System.Windows.Input;
    using DevicePlugin;
    using MVVM;
    using WDUtilities;

    ///============================================================================
    /// <summary>
    /// DASRAIDStatusDegradedViewModel class definition
    /// Provides View Model support for RAID Degraded constituent drives.
    /// </summary>
    ///============================================================================
    public partial class DASRAIDStatusDegradedViewModel: DASRAIDStatusViewModelBase
    {
        #region Constructor

        public DASRAIDStatusDegradedViewModel(IDASViewModel model, IRAIDViewModel viewmodel)
            : base(model, viewmodel)
        {}

        #endregion
        #region Protected member variables and properties
        #region Commands

        /// <summary>
        /// Created lazily by RebuildCommand and then reused for the lifetime of this object.
        /// </summary>
        protected ICommand rebuildCommand;
        #endregion

        #endregion
        #region Public member variables and properties
        #region Commands

        #region Rebuild

        /// <summary>
        /// Gets a value indicating whether this instance can rebuild. This instance can rebuild if one slot
        /// is missing and the other slot is in one of the ready to rebuild states.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can rebuild; otherwise, <c>false</c>.
        /// </value>
        public bool CanRebuild {
            get
            {
                // True only when one slot is missing and the other slot's status is in
                // RebuildSlotStatusCodes, which holds healthy and good disk. Example: Slot1
                // missing and Slot2 healthy gives true. Both missing gives false, because missing
                // is not in that list, and neither missing also gives false.
                return ((DeviceViewModel.InterlakenDeviceModel.Slot1Status == SlotStatusCodes.SLOT_MISSING) 
                            && (RebuildSlotStatusCodes.Any(x => x.Equals(DeviceViewModel.InterlakenDeviceModel.Slot2Status))))
                            || ((DeviceViewModel.InterlakenDeviceModel.Slot2Status == SlotStatusCodes.SLOT_MISSING) 
                            && (RebuildSlotStatusCodes.Any(x => x.Equals(DeviceViewModel.InterlakenDeviceModel.Slot1Status))));
            }
        }

        /// <summary>
        /// Gets the rebuild command.
        /// </summary>
        /// <value>
        /// The rebuild command.
        /// </value>
        public virtual ICommand RebuildCommand
        {
            get
            {
                if (rebuildCommand == null)
                {
                    // The second delegate makes the command executable only while CanRebuild is
                    // true. Neither delegate uses its parameter.
                    rebuildCommand = new RelayCommand(
                                param =>
                                {
                                    // The CD-ROM step runs only when security is set and the
                                    // device supports CD-ROM. Otherwise the rebuild starts
                                    // directly.
                                    if (DeviceViewModel.InterlakenDeviceModel.IsSecuritySet && DeviceViewModel.InterlakenDeviceModel.IsCDROMSupported)
                                    {
                                        bool isDrive0CdromValid = DeviceViewModel.InterlakenDeviceModel.IsCDROMValid(0);
                                        bool isDrive1CdromValid = DeviceViewModel.InterlakenDeviceModel.IsCDROMValid(1);

                                        // When both drives are present and exactly one reports a
                                        // valid CD-ROM, that drive's index is passed to
                                        // DuplicateCDROM. When both or neither are valid, nothing
                                        // is copied. The two conditions exclude each other, so at
                                        // most one call is made.
                                        if (DeviceViewModel.InterlakenDeviceModel.HasPhysicalDriveInSlot1
                                            && DeviceViewModel.InterlakenDeviceModel.HasPhysicalDriveInSlot2
                                            && isDrive0CdromValid
                                            && !isDrive1CdromValid)
                                        {
                                            DeviceViewModel.InterlakenDeviceModel.DuplicateCDROM(0);
                                        }

                                        if (DeviceViewModel.InterlakenDeviceModel.HasPhysicalDriveInSlot1
                                            && DeviceViewModel.InterlakenDeviceModel.HasPhysicalDriveInSlot2
                                            && !isDrive0CdromValid
                                            && isDrive1CdromValid)
                                        {
                                            DeviceViewModel.InterlakenDeviceModel.DuplicateCDROM(1);
                                        }
                                    }

                                    // Runs whatever the CD-ROM step did. Success refreshes every
                                    // model so the views reflect the new state. Failure leaves the
                                    // state as it is and shows an error dialog titled with the
                                    // application name.
                                    if (DeviceViewModel.InterlakenDeviceModel.RebuildRAID())
                                    {
                                        // Update device views.
                                        DeviceViewModel.AppDataModel.UpdateModels();
                                    }
                                    else
                                    {
                                        DeviceViewModel.AppDataModel.ShowDialog(new ErrorViewModel(
                                            DeviceViewModel.AppDataModel.ApplicationTitle,
                                            LormeVia.LocaleMgr.Instance.LookupString("RAID_STATUS_REBUILD_FAILED_lbl", null)));
                                    }
                                },
                                param => CanRebuild
                                );
                }

                return rebuildCommand;
            }
        }


        #endregion
        #endregion
        #endregion
    }
}

/*
 * A two-slot RAID drive model built on the Apollo model. It adds the array mode and status, each
 * slot's status and whether a drive is present in it, rebuild progress, and calls to create or
 * rebuild the array.
 */
namespace ObsaVio.DevicePlugin
{
    /// <summary>
    /// Model of a two-bay RAID drive.
    /// </summary>
    public interface IInterlakenDeviceModel : IApolloDeviceModel
    {
        ArrayModeCodes ArrayMode { get; }

        ArrayStatusCodes ArrayStatus { get; }

        SlotStatusCodes Slot1Status { get; }

        SlotStatusCodes Slot2Status { get; }

        bool HasPhysicalDriveInSlot1 { get; }

        bool HasPhysicalDriveInSlot2 { get; }

        byte RebuildPercentage { get; }

        void DuplicateCDROM(byte slot);

        bool CreateRAID(ArrayModeCodes arrayMode, byte deletedDriveNumber, string[] partitionFormats, string[] volumeLabels);

        bool RebuildRAID();

        void UpdateModel();
    }
}

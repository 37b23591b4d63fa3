/*
 * The status of one drive slot, as Slot1Status and Slot2Status report it; values number from zero
 * in declared order.
 */
namespace ObsaVio.DevicePlugin
{
    public enum SlotStatusCodes
    {
        SLOT_HEALTHY,
        SLOT_GOOD_DISK,
        SLOT_REBUILDING,
        SLOT_EMPTY,
        SLOT_MISSING,
        SLOT_BLANK,
        SLOT_FAILED,
        SLOT_SPARE,
        SLOT_NOT_PARTICIPATING,
        SLOT_ID_MISMATCH,
        SLOT_HARD_REJECTED,
        SLOT_SOFT_REJECTED
    }
}

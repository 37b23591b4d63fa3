/*
 * Array modes that a RAID device can report, numbered from zero with unknown first.
 */
namespace ObsaVio.DevicePlugin
{
    public enum ArrayModeCodes
    {
        ARRAY_MODE_UNKNOWN,
        ARRAY_MODE_NONE,
        ARRAY_MODE_RAID0,
        ARRAY_MODE_RAID1,
        ARRAY_MODE_JBOD,
        ARRAY_MODE_MIXED
    }
}

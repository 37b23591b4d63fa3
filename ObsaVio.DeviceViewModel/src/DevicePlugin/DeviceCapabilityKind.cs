using System;

namespace ObsaVio.DevicePlugin
{
    /// <summary>
    /// Kind of a capability page; each specific kind carries the flag of its group.
    /// </summary>
    [Flags]
    public enum DeviceCapabilityKind
    {
        Security = 0x01,
        Utility = 0x02,
        /// <summary>
        /// SetSecurity is 0x11, so a test for the Security bit finds it; a new kind needs its own
        /// high bit plus its group bit.
        /// </summary>
        SetSecurity = Security | 0x10,
        InformationalCapability = Utility | 0x20,
        RAIDConfiguration = Utility | 0x40
    }
}

/*
 * The contract the program uses for a device view model. It covers the device's identity and
 * names, its volumes as file-system view models, its capability pages as one list plus security
 * and utility lists that each have a selected page, an eject command, and UpdateViewModel to
 * refresh everything from the models. Comparison and equality let the program sort and match view
 * models.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace ObsaVio.DevicePlugin
{
    /// <summary>
    /// View model of a device, as a plug-in's factory creates it for the program.
    /// </summary>
    public interface IDeviceViewModel : IComparable<IDeviceViewModel>, IEquatable<IDeviceViewModel>
    {
        IDeviceModel DeviceModel { get; }

        IApolloDeviceModel ApolloDeviceModel { get; }

        IInterlakenDeviceModel InterlakenDeviceModel { get; }

        string DeviceName { get; }

        string DeviceNameLine2 { get; }

        string FriendlyName { get; }

        string DeviceUniqueID { get; }

        string SerialNumber { get; }

        string ProductID { get; }

        string FirmwareVersion { get; }

        IEnumerable<IFileSystemViewModel> FileSystems { get; }

        IEnumerable<IDeviceCapability> Capabilities { get; }

        IEnumerable<IDeviceCapability> SecurityCapabilities { get; }

        IEnumerable<IDeviceCapability> UtilityCapabilities { get; }

        IDeviceCapability SelectedSecurityCapability { get; }

        IDeviceCapability SelectedUtilityCapability { get; }

        ICommand EjectCommand { get; }

        void UpdateViewModel();
    }
}

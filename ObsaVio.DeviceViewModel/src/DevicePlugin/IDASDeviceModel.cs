using System.Collections.Generic;

namespace ObsaVio.DevicePlugin
{
    /// <summary>
    /// Model of a direct attached storage device: its volumes and pending operations.
    /// </summary>
    public interface IDASDeviceModel
    {
        IEnumerable<IVolumeModel> Volumes { get; }

        bool WaitingForReEnumeration { get; }

        bool PendingOperation { get; }

        /// <summary>
        /// Receives the program's model, so the operation can reach its dialogs, UI state and model
        /// refresh.
        /// </summary>
        void CompletePendingOperation(IAppDataModel model);
    }
}

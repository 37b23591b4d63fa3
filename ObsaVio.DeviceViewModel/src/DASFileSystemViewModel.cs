/*
 * Wraps a volume model as a file-system view model. The label and the dismount call pass straight
 * through, and instances order by label with a culture-sensitive comparison.
 */
using System;
using ObsaVio.DevicePlugin;

namespace ObsaVio.DeviceViewModel
{
    /// <summary>
    /// A file system (volume) of a device, ordered by its label.
    /// </summary>
    public class DASFileSystemViewModel : IFileSystemViewModel
    {
        private readonly IVolumeModel _volume;

        public DASFileSystemViewModel(IVolumeModel volume)
        {
            _volume = volume;
        }

        public string Label
        {
            get { return _volume.Label; }
        }

        public int LockAndDismountVolume()
        {
            // The volume's result code is returned unchanged.
            return _volume.LockAndDismountVolume();
        }

        public int CompareTo(IFileSystemViewModel other)
        {
            // A null other sorts before this one.
            if (other == null)
                return 1;

            return string.Compare(Label, other.Label, StringComparison.CurrentCulture);
        }
    }
}

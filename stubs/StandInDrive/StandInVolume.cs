// Stand-in for a volume of the drive (the device itself is not here): in-memory state only.
using ObsaVio.DevicePlugin;

namespace ObsaVio.StandIns
{
    public class StandInVolume : IVolumeModel
    {
        private const int FileBusy = 30;

        public StandInVolume(string label)
        {
            Label = label;
        }

        public string Label { get; set; }

        /// <summary>
        /// A busy volume (a file open on it) refuses to be dismounted.
        /// </summary>
        public bool IsBusy { get; set; }

        public bool IsDismounted { get; private set; }

        public int LockAndDismountVolume()
        {
            if (IsBusy)
            {
                return FileBusy;
            }

            IsDismounted = true;
            return 0;
        }
    }
}

/*
 * Implements IAppDataModel for a console host, printing UI enable, disable and dialog calls
 * instead of showing them. Each EnableUI call releases a semaphore, so a caller can block in
 * WaitForEnableUI until a given number of enables have happened. DeviceViewModel must be set
 * before UpdateModels is called.
 */
using System;
using System.Threading;
using ObsaVio.DevicePlugin;
using ObsaVio.DeviceViewModel;

namespace PluginHost
{
    /// <summary>
    /// The host program's data model, on the console: dialogs and UI state are printed.
    /// </summary>
    public class ConsoleAppDataModel : IAppDataModel
    {
        /// <summary>
        /// Starting at zero makes waits block until EnableUI releases, and releases made before a
        /// wait are counted, not lost.
        /// </summary>
        private readonly SemaphoreSlim _enableUI = new SemaphoreSlim(0);

        public IDeviceViewModel DeviceViewModel { get; set; }

        public string ApplicationTitle
        {
            get { return "ObsaVio Drive Utilities"; }
        }

        public void EnableUI()
        {
            Console.WriteLine("  [UI enabled]");
            _enableUI.Release();
        }

        public void DisableUI()
        {
            Console.WriteLine("  [UI disabled]");
        }

        public void ShowDialog(object dialog)
        {
            // Dialogs of any other type, or null, print nothing.
            var error = dialog as ErrorViewModel;
            var information = dialog as InformationViewModel;
            if (error != null)
            {
                Console.WriteLine("  [Error dialog] {0}: {1}", error.Title, error.Message);
            }
            else if (information != null)
            {
                Console.WriteLine("  [Information dialog] {0}: {1}", information.Title, information.Message);
            }
        }

        public void UpdateModels()
        {
            DeviceViewModel.UpdateViewModel();
        }

        public void WaitForEnableUI(int count)
        {
            for (int i = 0; i < count; i++)
            {
                // The timeout result is ignored, so a missing enable delays rather than hangs:
                // count 2 with no enables returns after about 20 seconds.
                _enableUI.Wait(TimeSpan.FromSeconds(10));
            }
        }
    }
}

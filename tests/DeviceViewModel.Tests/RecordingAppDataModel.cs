/*
 * Stands in for the program's data model in view-model tests. It appends the name of each
 * interface call to a shared list under a lock, and it lets a test block until EnableUI has been
 * called.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ObsaVio.DevicePlugin;

namespace DeviceViewModel.Tests
{
    /// <summary>
    /// The program's side as the tests see it: records each call made on it.
    /// </summary>
    public class RecordingAppDataModel : IAppDataModel
    {
        /// <summary>
        /// Starts at zero, so WaitForEnableUI blocks until EnableUI releases it. Each release
        /// satisfies exactly one wait.
        /// </summary>
        private readonly SemaphoreSlim _enableUI = new SemaphoreSlim(0);

        public readonly List<string> Calls = new List<string>();

        public string ApplicationTitle
        {
            get { return "Tests"; }
        }

        public void EnableUI()
        {
            Record("EnableUI");
            _enableUI.Release();
        }

        public void DisableUI()
        {
            Record("DisableUI");
        }

        public void ShowDialog(object dialog)
        {
            Record("ShowDialog");
        }

        public void UpdateModels()
        {
            Record("UpdateModels");
        }

        public bool WaitForEnableUI()
        {
            // Returns false if no EnableUI call arrives within ten seconds, so a test can fail
            // instead of hanging.
            return _enableUI.Wait(TimeSpan.FromSeconds(10));
        }

        private void Record(string call)
        {
            // Locks on the list itself, so calls arriving from several threads append one at a
            // time.
            lock (Calls)
            {
                Calls.Add(call);
            }
        }
    }
}

/*
 * Console entry point that builds a StandInDrive from the command-line VID and PID and finds a
 * MEF-exported factory in the program's folder whose metadata matches them. It prints the
 * resulting view model's names, file systems and capabilities. It then links the view model and
 * ConsoleAppDataModel to each other, runs the eject command, waits for two UI enables and prints
 * each volume's state and the drive's state. Exit code 2 means bad usage, and 1 means no matching
 * plug-in.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using ObsaVio.DevicePlugin;
using ObsaVio.StandIns;

namespace PluginHost
{
    /// <summary>
    /// The start: does the host program's part for a stand-in drive. It loads the plug-ins beside it
    /// through MEF, creates the device view model for the drive's VID and PID, prints it and ejects the drive.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("Usage: PluginHost.exe VID PID [locked]");
                return 2;
            }

            string vid = args[0];
            string pid = args[1];
            var drive = new StandInDrive(pid, "Data", "Backup", "Archive") { IsEncrypted = true };
            // The drive is always marked encrypted; only a third argument of exactly "locked"
            // (case-sensitive) also sets security and locks it.
            if (args.Length > 2 && args[2] == "locked")
            {
                drive.IsSecuritySet = true;
                drive.IsLocked = true;
            }

            // BaseDirectory is the executable's folder, so plug-ins must sit beside the program.
            IDeviceViewModelFactory factory = FindFactory(AppDomain.CurrentDomain.BaseDirectory, vid, pid);
            if (factory == null)
            {
                Console.WriteLine("No plug-in serves VID {0} PID {1}.", vid, pid);
                return 1;
            }

            var appData = new ConsoleAppDataModel();
            // The cast throws InvalidCastException if the factory's model does not implement
            // IDASViewModel.
            var viewModel = (IDASViewModel)factory.CreateDeviceViewModel(drive);
            // Both links are needed: the view model reports UI and dialogs through AppDataModel,
            // and UpdateModels calls back into DeviceViewModel.
            viewModel.AppDataModel = appData;
            appData.DeviceViewModel = viewModel;

            Console.WriteLine("Device:        {0}", viewModel.DeviceName);
            Console.WriteLine("Unique ID:     {0}", viewModel.DeviceUniqueID);
            Console.WriteLine("Friendly name: {0}", viewModel.FriendlyName);
            Console.WriteLine("File systems:  {0}", string.Join(", ", viewModel.FileSystems.Select(fs => fs.Label)));
            Console.WriteLine("Capabilities:");
            foreach (IDeviceCapability capability in viewModel.Capabilities)
            {
                // {0,-28} left-aligns the type name in a 28-character column.
                Console.WriteLine("  {0,-28} Kind={1}, IsEnabled={2}, IsVisible={3}",
                    capability.GetType().Name, capability.Kind, capability.IsEnabled, capability.IsVisible);
            }
            Console.WriteLine("Selected security capability: {0}", NameOf(viewModel.SelectedSecurityCapability));
            Console.WriteLine("Selected utility capability:  {0}", NameOf(viewModel.SelectedUtilityCapability));

            // When eject is not offered, the program exits with 0 without waiting for UI enables.
            if (!viewModel.EjectCommand.CanExecute(null))
            {
                Console.WriteLine("Eject: not offered for this drive.");
                return 0;
            }

            Console.WriteLine("Eject:");
            viewModel.EjectCommand.Execute(null);
            // The eject job enables the UI when its work ends and again when it has completed.
            appData.WaitForEnableUI(2);
            foreach (StandInVolume volume in drive.VolumeList)
            {
                Console.WriteLine("  volume {0}: {1}", volume.Label, volume.IsDismounted ? "dismounted" : "still mounted");
            }
            Console.WriteLine("  drive: {0}", drive.IsEjected ? "ejected" : "not ejected");
            return 0;
        }

        /// <summary>
        /// Composes the plug-ins (PID_0x*.dll) in the folder and returns the "DeviceViewModelFactory"
        /// export whose VID and PID metadata match, or null.
        /// </summary>
        public static IDeviceViewModelFactory FindFactory(string pluginDirectory, string vid, string pid)
        {
            // The search pattern limits the catalog to DLLs named PID_0x*.
            var container = new CompositionContainer(new DirectoryCatalog(pluginDirectory, "PID_0x*.dll"));
            // Because the query is lazy and FirstOrDefault stops at the first match, only the
            // chosen export's Value is created; if several match, catalog order decides.
            return container.GetExports<IDeviceViewModelFactory, IDictionary<string, object>>("DeviceViewModelFactory")
                .Where(export => Matches(export.Metadata, "VID", vid) && Matches(export.Metadata, "PID", pid))
                .Select(export => export.Value)
                .FirstOrDefault();
        }

        private static bool Matches(IDictionary<string, object> metadata, string key, string value)
        {
            object found;
            // A missing key or a non-string value gives false; the comparison ignores case, so
            // "1a2b" matches metadata "1A2B".
            return metadata.TryGetValue(key, out found) && string.Equals(found as string, value, StringComparison.OrdinalIgnoreCase);
        }

        private static string NameOf(IDeviceCapability capability)
        {
            // Null capabilities print as "(none)" rather than throwing on GetType.
            return capability == null ? "(none)" : capability.GetType().Name;
        }
    }
}

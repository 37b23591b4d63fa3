namespace ObsaVio.DevicePlugin
{
    /// <summary>
    /// The program's side: its title, its UI state, its dialogs and the refresh of all device models.
    /// </summary>
    public interface IAppDataModel
    {
        string ApplicationTitle { get; }

        void EnableUI();

        void DisableUI();

        /// <summary>
        /// Takes the dialog's view model as object, so any type is accepted.
        /// </summary>
        void ShowDialog(object dialogViewModel);

        void UpdateModels();
    }
}

/*
 * Holds a title and message pair, set once by the constructor because both setters are private.
 */
namespace ObsaVio.DeviceViewModel
{
    public class InformationViewModel
    {
        public InformationViewModel(string title, string message)
        {
            Title = title;
            Message = message;
        }
        public string Title { get; private set; }

        public string Message { get; private set; }
    }
}

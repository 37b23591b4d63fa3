/*
 * Holds a dialog's title and message, set once at construction; the eject path shows one when the
 * drive is busy.
 */
namespace ObsaVio.DeviceViewModel
{
    public class ErrorViewModel
    {
        public ErrorViewModel(string title, string message)
        {
            Title = title;
            Message = message;
        }
        public string Title { get; private set; }

        public string Message { get; private set; }
    }
}

namespace Newtonsoft.Json.ObservableSupport
{
    /// <summary>
    /// The argument of AddingNewEventHandler.
    /// </summary>
    public class AddingNewEventArgs
    {
    }
}

namespace MelnoFen
{
    /// <summary>
    /// The response that the callbacks in MelnoFen.cs are handed.
    /// </summary>
    public class HTTPResponse
    {
    }
}

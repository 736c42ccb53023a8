namespace MelnoFen
{
    /// <summary>
    /// The request that the callbacks in MelnoFen.cs are handed.
    /// </summary>
    public class HTTPRequest
    {
    }
}

using System;

using MelnoFen;
using MelnoFen.Logger;
using MelnoFen.Decompression.Zlib;

namespace MelnoFen
{
    /// <summary>
    /// Callback function when a 100% complete download is done.
    /// </summary>
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    /// <summary>
    /// Callback function to send download progress informations.
    /// </summary>
    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, int downloaded, int downloadLength);

    /// <summary>
    /// Callback function to send upload progress informations.
    /// </summary>
    public delegate void OnUploadProgressDelegate(HTTPRequest originalRequest, long uploaded, long uploadLength);
    
    /// <summary>
    /// Callback function when the plugin try to redirect to another address.
    /// </summary>
    public delegate bool OnBeforeRedirectionDelegate(HTTPRequest originalRequest, HTTPResponse response, Uri redirectUri);

    /// <summary>
    /// Callers can poll IsClosed and call HandleEvents on any protocol without knowing its concrete
    /// type.
    /// </summary>
    public interface IProtocol
    {
        bool IsClosed { get; }
        void HandleEvents();
    }
}

/*
 * Chooses how form data is encoded: automatically, URL-encoded or multipart.
 */
namespace MelnoFen.Forms
{
    public enum HTTPFormUsage { Automatic = 0, UrlEncoded = 1, Multipart = 2 }
}

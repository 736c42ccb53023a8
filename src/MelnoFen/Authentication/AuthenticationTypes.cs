/*
 * Lists HTTP authentication schemes: Unknown, Basic and Digest.
 */
namespace MelnoFen.Authentication
{
    public enum AuthenticationTypes { Unknown, Basic, Digest }
}

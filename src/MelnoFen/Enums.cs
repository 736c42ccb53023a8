/*
 * HTTP request methods, stored as a byte, and supported protocol kinds.
 */
namespace MelnoFen {
    public enum HTTPMethods : byte { Get, Head, Post, Put, Delete, Patch }
    public enum SupportedProtocols { Unknown, HTTP }
}

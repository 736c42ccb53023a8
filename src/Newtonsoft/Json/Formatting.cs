using MelnoFen;
using MelnoFen.Decompression.Zlib;

namespace Newtonsoft.Json
{
    /// <summary>
    /// Specifies the formatting for JSON output.
    /// </summary>
    public enum Formatting
    {
        /// <summary>
        /// No special formatting is applied. This is the default.
        /// </summary>
        None,
        /// <summary>
        /// Indent JSON objects and arrays.
        /// </summary>
        Indented
    }
}

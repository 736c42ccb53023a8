/*
 * Exposes line and position info, and HasLineInfo tells whether those numbers apply.
 */
using Newtonsoft.Json.Linq;

namespace Newtonsoft.Json
{
    public interface IJsonLineInfo
    {
        bool HasLineInfo(); int LineNumber { get; } int LinePosition { get; }
    }
}

using System.Runtime.CompilerServices;
using System.Security.Permissions;
using Newtonsoft.Json;
using Newtonsoft.Json.ObservableSupport;

using MelnoFen;

namespace Newtonsoft.Json
{
    /// <summary>
    /// Specifies missing member handling options for the <see cref="JsonSerializer"/>.
    /// </summary>
	public enum MissingMemberHandling
    {
        /// <summary>
        /// Ignore a missing member and do not attempt to deserialize it. This is the default value.
        /// </summary>
        Ignore,
        /// <summary>
        /// Throw a <see cref="JsonSerializationException"/> when a missing member is encountered during deserialization.
        /// </summary>
        Error
    }
}

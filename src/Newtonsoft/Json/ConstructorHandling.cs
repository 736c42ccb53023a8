using System.Runtime.CompilerServices;
using System.Security.Permissions;
using Newtonsoft.Json;
using Newtonsoft.Json.ObservableSupport;
using MelnoFen;

namespace Newtonsoft.Json
{
    /// <summary>
    /// Sets how constructors are used during serialization and deserialization.
    /// </summary>
    public enum ConstructorHandling
    {
        /// <summary>
        /// Only parameterless constructors and public default constructors will be used. This is the default.
        /// </summary>
        Default,
        /// <summary>
        /// Allow both non-public and default constructors to be used.
        /// </summary>
        AllowNonPublicDefaultConstructor
    }
}

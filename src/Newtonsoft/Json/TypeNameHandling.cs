using System;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using Newtonsoft.Json;
using Newtonsoft.Json.ObservableSupport;

using MelnoFen;

namespace Newtonsoft.Json
{
    /// <summary>
    /// Specifies type name handling options for the <see cref="JsonSerializer"/>.
    /// </summary>
    [Flags]
	public enum TypeNameHandling
    {
        /// <summary>
        /// Do not include the .NET type name when serializing types.
        /// </summary>
        None = 0,
        /// <summary>
        /// Include the .NET type name when serializing into a JSON object structure.
        /// </summary>
        Objects = 1,
        /// <summary>
        /// Include the .NET type name when serializing into a JSON array structure.
        /// </summary>
        Arrays = 2,
        /// <summary>
        /// Include the .NET type name automatically when it is needed.
        /// </summary>
        Auto = 4,
        /// <summary>
        /// Include the .NET type name when serializing into JSON object and array structures.
        /// </summary>
        All = Objects | Arrays
    }
}

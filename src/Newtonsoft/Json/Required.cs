using System.Runtime.CompilerServices;
using System.Security.Permissions;
using Newtonsoft.Json;
using Newtonsoft.Json.ObservableSupport;

using MelnoFen;

namespace Newtonsoft.Json
{
    /// <summary>
    /// Specifies the state of the property.
    /// </summary>
	public enum Required
    {
        /// <summary>
        /// The property is not required. The default state.
        /// </summary>
        Default,
        /// <summary>
        /// The property must be defined but may be <c>null</c>.
        /// </summary>
        AllowNull,
        /// <summary>
        /// The property is not allowed to be <c>null</c> and must be defined.
        /// </summary>
        Always
    }
}

using System;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace Newtonsoft.Json.Converters
{
    /// <summary>
    /// <para>
    /// Specifies the state of the <see cref="DateTime"/> serialized with the <see cref="IsoDateTimeConverter"/>.
    /// </para>
    /// <para>
    /// The default value is <code>IsoDateTimeConverter.DateTimeKind.Unspecified</code>.
    /// </para>
    /// </summary>
    public enum JsonDateTimeSerializationMode
    {
        /// <summary>
        /// <para>
        /// Serialize the <see cref="DateTime"/> to local time.
        /// </para>
        /// <para>
        /// If the <see cref="DateTime"/> has a <code>IsoDateTimeConverter.DateTimeKind</code> of <code>IsoDateTimeConverter.DateTimeKind.Utc</code> then it will be converted to local time.
        /// If the <see cref="DateTime"/> has a <code>IsoDateTimeConverter.DateTimeKind</code> of <code>IsoDateTimeConverter.DateTimeKind.Unspecified</code> then it is assumed to be in <see cref="DateTimeKind.Local"/>
        /// local time.
        /// </para>
        /// </summary>
        Local,

        /// <summary>
        /// Serialize the <see cref="DateTime"/> to Coordinated Universal Time (UTC).
        /// </summary>
        Utc,

        /// <summary>
        /// Serialize the <see cref="DateTime"/> as-is without modification.
        /// </summary>
        Unspecified,

        /// <summary>
        /// Serialize the <see cref="DateTime"/> in its native DateTimeKind.
        /// </summary>
        RoundtripKind
    }
}

/*
 * Implemented by objects that take periodic updates carrying a TimeSpan difference.
 */
using System;

namespace MelnoFen.Extensions
{
    public interface IHeartbeat
    {
        void OnHeartbeatUpdate(TimeSpan dif);
    }
}

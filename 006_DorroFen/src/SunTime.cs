using System;

namespace DorroFen
{
    /// <summary>
    /// A sun time of a solar day in UTC. Exists is false when the event does not happen that day
    /// (no sunrise in polar night, no dusk in polar day); Utc then holds where the event collapses to.
    /// </summary>
    public readonly record struct SunTime(bool Exists, DateTime Utc);
}

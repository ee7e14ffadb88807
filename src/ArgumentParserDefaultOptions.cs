/*
 * Combinable bit flags selecting Help, Version, both, or None.
 */
using System;

namespace Synovex.Utilities
{
    [Flags]
    public enum ArgumentParserDefaultOptions
    {
        None = 0,
        Help = 1,
        Version = 2
    }
}

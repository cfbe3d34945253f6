/*
 * UInt32 bit flags with three single-bit values and alias names sharing them; Exact | Guessed
 * gives 0x05.
 */
using System;

namespace BosMon.Data.Location
{
    [Flags]
    public enum LOCATION_FLAGS : UInt32
    {
        Exact = 0x01,
        Approximate = 0x02,
        Guessed = 0x04,
        EXACT_MATCH = Exact, APPROXIMATE = Approximate, PARTIAL_MATCH = Guessed,
    }
}

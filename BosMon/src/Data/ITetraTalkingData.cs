/*
 * Describes one talking record: calling and called party with each side's extensions, a calling
 * Opta, begin and end timestamps stored as long, source id, priority, and an emergency test.
 */
using BosMon.Data.Telegrams;

namespace BosMon.Data
{
    public interface ITetraTalkingData
    {
        string CallingParty { get; }
        string CallingOpta { get; }
        string CalledParty { get; }
        ITelegramExtensionsCollection CallingPartyExtensions { get; }
        ITelegramExtensionsCollection CalledPartyExtensions { get; }
        long UtcTimestampBegin { get; }
        long UtcTimestampEnd { get; }
        int SourceId { get; }
        int Priority { get; }
        bool IsEmergency();
    }
}

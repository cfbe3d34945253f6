/*
 * Begin and end timestamps as longs, inherited by most device record interfaces.
 */
namespace TetraInput.Models;

public interface IATBase
{
	long UtcTimestampBegin { get; }

	long UtcTimestampEnd { get; }
}

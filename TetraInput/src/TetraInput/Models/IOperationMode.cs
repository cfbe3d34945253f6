/*
 * Timestamped record of the radio's current air-interface mode value.
 */
namespace TetraInput.Models;

public interface IOperationMode : IATBase
{
	AI_MODE Mode { get; }
}

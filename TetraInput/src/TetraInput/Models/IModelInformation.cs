/*
 * Timestamped record with a model identification string and a model name.
 */
namespace TetraInput.Models;

public interface IModelInformation : IATBase
{
	string ModelIdentification { get; }

	string ModelName { get; }
}

/*
 * Builds the variable collection for a weather warning; a source that is not an IWeatherWarning
 * reaches WarningVariables as null.
 */
using BosMon.Data.Variables;
using WeatherInformation;

internal sealed class WarningVariablesFactory : IVariablesCollectionFactory
{
	public string Name {
		get {
			return StringTable.asa(549078444);
		}
	}

	public IVariablesCollection CreateCollection(object source)
	{
		object obj = source;
		return new WarningVariables(obj as IWeatherWarning);
	}
}

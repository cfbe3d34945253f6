using System.Collections.Generic;
using System.Linq;

using ResponseManager;

/// <summary>
/// The processor's response-account connectors, looked up by their id (other parts add them).
/// </summary>
internal sealed class ResponseAccountConnectorCollection : List<IResponseAccountConnector>, IResponseAccountConnectorCollection
{
	public bool TryGetValue(int id, out IResponseAccountConnector value)
	{
		value = this.FirstOrDefault(c => c.Id == id);
		return value != null;
	}
}

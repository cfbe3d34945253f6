using System.CodeDom.Compiler;
using System.Collections.Generic;

namespace BosMon.Utils
{
	/// <summary>
	/// A parsed JSON object: member names mapped to values (JsonObject, JsonArray, string, long,
	/// double, bool or null). The indexer throws on a missing name.
	/// </summary>
	[GeneratedCode("simple-json", "1.0.0")]
	public class JsonObject : Dictionary<string, object>
	{
		public override string ToString()
		{
			return SimpleJson.SerializeObject(this) ?? string.Empty;
		}
	}
}

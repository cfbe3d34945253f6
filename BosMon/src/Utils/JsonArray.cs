using System.CodeDom.Compiler;
using System.Collections.Generic;

namespace BosMon.Utils
{
	/// <summary>
	/// A parsed JSON array.
	/// </summary>
	[GeneratedCode("simple-json", "1.0.0")]
	public class JsonArray : List<object>
	{
		public override string ToString()
		{
			return SimpleJson.SerializeObject(this) ?? string.Empty;
		}
	}
}

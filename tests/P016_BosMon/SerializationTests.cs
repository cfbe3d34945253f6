using BosMon.Data.Descriptions;
using BosMon.Data.Serialization;
using Xunit;

namespace Tests.P016_BosMon {
	public class SerializationTests {
		[Fact]
		public void WritersProduceJsonAndXmlForADescription() {
			var description = new ZveiDescription("12345", "Town", "short", "long text");
			string json = new BosMonJsonSerializationWriter().Serialize(description);
			string xml = new BosMonXmlSerializationWriter().Serialize(description);
			Assert.StartsWith("{", json);
			Assert.Contains("\"12345\"", json);
			Assert.Contains("long text", json);
			Assert.Contains("<description", xml);
			Assert.Contains("12345", xml);
			Assert.Contains("long text", xml);
		}
	}
}

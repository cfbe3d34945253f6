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

		[Fact]
		public void AnIssiDescriptionWritesItsOpta() {
			var description = new TetraIssiDescription("00001234", "FL KWS 1-44", "Town", "short", "long text");
			Assert.Contains("FL KWS 1-44", new BosMonJsonSerializationWriter().Serialize(description));
			Assert.Contains("FL KWS 1-44", new BosMonXmlSerializationWriter().Serialize(description));
		}
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using BosMon.Collections;
using BosMon.Data.Location;
using BosMon.Utils;
using BosMon.Xml;
using Xunit;

namespace Tests.P016_BosMon {
	public class CoreRulesTests {
		[Fact]
		public void CsvReaderHandlesQuotesSeparatorsAndLineBreaks() {
			using (var reader = new CSVReader("a,\"b,c\",\"say \"\"hi\"\"\"\n\"two\nlines\",x\n")) {
				Assert.Equal(new List<string> { "a", "b,c", "say \"hi\"" }, reader.ReadRow());
				Assert.Equal(new List<string> { "two\nlines", "x" }, reader.ReadRow());
				Assert.Null(reader.ReadRow());
			}
		}

		[Fact]
		public void JsonRoundTripKeepsNestedValues() {
			string json = SimpleJson.SerializeObject(new Dictionary<string, object> { { "name", "a\"b" }, { "list", new object[] { 1, true, null } } });
			var back = (IDictionary<string, object>) SimpleJson.DeserializeObject(json);
			Assert.Equal("a\"b", back["name"]);
			var list = (IList<object>) back["list"];
			Assert.Equal(3, list.Count);
			Assert.Equal(true, list[1]);
			Assert.Null(list[2]);
			Assert.False(SimpleJson.TryDeserializeObject("{\"open\":", out object _));
		}

		[Fact]
		public void UnixTimeConversionsAgreeBothWays() {
			long ticks = new DateTime(2020, 1, 2, 3, 4, 5, 678, DateTimeKind.Utc).Ticks;
			Assert.Equal(1577934245L, Misc.ConvertToUnixTimestamp(ticks, true));
			Assert.Equal(1577934245678L, Misc.ConvertToUnixTimestampMilli(ticks, true));
			Assert.Equal(ticks, Misc.ConvertFromUnixTimestampMilli(1577934245678L, true).Ticks);
			DateTime local = new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Local);
			Assert.Equal(local, Misc.ConvertFromUnixTimestamp(Misc.ConvertToUnixTimestamp(local.Ticks, false), false));
		}

		[Fact]
		public void NamedIdsAreStableAndNewIdsDiffer() {
			Assert.Equal(Misc.CreateUID("Module.Access"), Misc.CreateUID("Module.Access"));
			Assert.NotEqual(Misc.CreateUID("Module.Access"), Misc.CreateUID("Module.Other"));
			Assert.NotEqual(Misc.CreateUID(), Misc.CreateUID());
		}

		[Fact]
		public void FastXmlReadsNestedNodesAttributesAndEntities() {
			int index = 1; // just after the first '<', as FastXMLDocument starts it
			var node = new FastXMLNode("<a x=\"1 &amp; 2\"><b>t&lt;u</b><!-- c --><c/></a>", ref index);
			Assert.Equal("a", node.Name);
			Assert.Equal("t<u", node["b"].Value);
			Assert.NotNull(node["c"]);
			Assert.Contains(node.Attributes, a => a.Value == "1 & 2");
		}

		/// <summary>The lines of a reader, read as the sequence is enumerated (so only once).</summary>
		private static IEnumerable<string> Lines(TextReader reader) {
			for (string line; (line = reader.ReadLine()) != null; )
				yield return line;
		}

		/// <summary>A sequence that can be read once is added, and the event carries the items added.</summary>
		[Fact]
		public void ObservableListsReportTheItemsOfARangeReadOnce() {
			var list = new ObservableList<string>();
			var locked = new LockedObservableList<string>();
			IList<string> added = null;
			list.OnModified += (s, e) => added = e.NewItems;
			locked.OnModified += (s, e) => added = e.NewItems;
			list.AddRange(Lines(new StringReader("a\nb")));
			Assert.Equal(new[] { "a", "b" }, added);
			list.InsertRange(0, Lines(new StringReader("c")));
			Assert.Equal(new[] { "c" }, added);
			Assert.Equal(new[] { "c", "a", "b" }, list);
			locked.AddRange(Lines(new StringReader("a\nb")));
			Assert.Equal(new[] { "a", "b" }, added);
			locked.InsertRange(0, Lines(new StringReader("c")));
			Assert.Equal(new[] { "c" }, added);
			Assert.Equal(new[] { "c", "a", "b" }, locked.ToArray());
		}

		/// <summary>A position in the N/E form with a latitude of 9 characters is read.</summary>
		[Fact]
		public void CoordinatesInTheNorthEastFormAreRead() {
			Assert.Equal(new GeoCoordinates(54.721485, 55.93048), GeoCoordinates.FromString("N54.721485E55.9304896*"));
		}
	}
}

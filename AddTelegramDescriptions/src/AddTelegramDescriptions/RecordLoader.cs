/*
 * Builds a ShortRecord from each chunk the base reader passes in and appends it to the loaded
 * items.
 */
using BosMon.Data.Descriptions;
namespace AddTelegramDescriptions {
	sealed class RecordLoader : ChunkedFileReader {
		public RecordLoader() : base(56) { }

		protected override void ProcessChunk(string line) {
			var record = new ShortRecord(line);
			GetItems().Add(record);
		}
	}
}

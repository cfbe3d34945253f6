namespace BosMon.Console {
    using BosMon.Data.Serialization;

    /// <summary>
    /// A console result made of one text.
    /// </summary>
    public class ConsoleResultAsString : ConsoleResult {

        public readonly string Text;

        public ConsoleResultAsString(bool success, string text) : base(success) {
            Text = text;
        }

        protected override void GetInternalSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo) {
            base.GetInternalSerializedData(writer, additionalInfo);
            writer.Write("result", Text);
        }

        public override string ToString() {
            return Text;
        }
    }
}

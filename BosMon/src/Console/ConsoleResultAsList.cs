namespace BosMon.Console {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BosMon.Data.Serialization;

    /// <summary>
    /// A console result made of several lines.
    /// </summary>
    public class ConsoleResultAsList : ConsoleResult {

        public readonly IReadOnlyList<string> Lines;

        public ConsoleResultAsList(bool success, IEnumerable<string> lines) : base(success) {
            Lines = lines.ToList();
        }

        protected override void GetInternalSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo) {
            base.GetInternalSerializedData(writer, additionalInfo);
            writer.Write("result", Lines);
        }

        public override string ToString() {
            return string.Join(Environment.NewLine, Lines);
        }
    }
}

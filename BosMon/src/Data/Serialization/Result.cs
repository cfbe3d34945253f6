/*
 * Wraps one bool so it can pass through the serialization writers under the object name "result",
 * with the value under the key "value".
 */
namespace BosMon.Data.Serialization
{
    public class Result : IBosMonSerializable
    {
        readonly bool Value;

        public Result(bool value)
        {
            this.Value = value;
        }

        public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
        {
            // The writer requires Begin, then Write, then End in that order. With the XML writer,
            // true comes out as a result element containing one value element with the text true.
            writer.Begin();
            writer.Write("value", this.Value);
            writer.End();
        }

        public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
        {
            return "result";
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}

/*
 * Base for console command results that serialize as an object named "result": a success flag plus
 * any fields subclasses add, written between Begin and End.
 */
namespace BosMon.Console {
    using BosMon.Data.Serialization;
    using System;


    public abstract class ConsoleResult : IBosMonSerializable {

        public readonly bool Success;

        public ConsoleResult(bool success) {
            Success = success;
        }

        /// <summary>
        /// Overrides that skip the base call leave the success field out of the output.
        /// </summary>
        protected virtual void GetInternalSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo) {
            writer.Write("success", Success);
        }

        public virtual void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo) {
            writer.Begin();

            // Subclass fields are written here, so they land inside the Begin/End pair.
            GetInternalSerializedData(writer, additionalInfo);

            writer.End();
        }

        public virtual string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo) {
            return "result";
        }
    }
}

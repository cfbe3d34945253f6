/*
 * Holds a label, an address and an enabled flag, and writes them through the BosMon serialization
 * writer. The label and address become fields of a single serialized object. The enabled flag is
 * not written as a field; it only chooses how that object is begun.
 */
using BosMon.Data.Serialization;

internal sealed class StoredSettings : IBosMonSerializable {
    private string label;
    private string address;
    private bool enabled = false;
    public string GetLabel() {
        return this.label;
    }
    public void SetLabel(string value) {
        this.label = value;
    }
    public string GetAddress() {
        return this.address;
    }
    public void SetAddress(string value) {
        this.address = value;
    }
    public bool IsEnabled() {
        return this.enabled;
    }
    public void SetEnabled(bool value) {
        this.enabled = value;
    }
    public void GetSerializedData(global::BosMon.Data.Serialization.IBosMonSerializationWriter writer, global::BosMon.Data.Serialization.IBosMonSerializationAdditionalInfo info) {
        // A disabled entry given an XML writer begins with an extra XML property. Enabled entries
        // and non-XML writers get a plain Begin.
        if (this.IsEnabled()) {
            writer.Begin();
        } else if ((object) writer is BosMonXmlSerializationWriter) {
            ((BosMonXmlSerializationWriter) writer).Begin(new BosMonXmlProperty(StringResources.Lookup(-1378350858), StringResources.Lookup(-1378350871)));
        } else {
            writer.Begin();
        }
        // The label and address are passed exactly as stored, including null.
        writer.Write(StringResources.Lookup(-1378351075), this.GetLabel());
        writer.Write(StringResources.Lookup(-1378351092), this.GetAddress());
        // End closes the object opened by whichever Begin branch ran.
        writer.End();
    }
    public string GetSerializedObjectName(global::BosMon.Data.Serialization.IBosMonSerializationAdditionalInfo info) {
        return StringResources.Lookup(-1378350687);
    }
}

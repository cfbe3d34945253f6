using TetraInput.Models;

internal class ModelInfoResponse : CommandProcessorBase, IModelInformation, IATBase
{
    public ModelInfoResponse(bool retained) : base(retained)
    {
    }

    private string modelIdentification;
    private string modelName;
    public string ModelIdentification => modelIdentification;
    private void AcceptModelIdentification(string mdlId)
    {
        modelIdentification = mdlId;
    }
    public string ModelName => modelName;
    private void AcceptModelName(string name)
    {
        modelName = name;
    }
    public override string GetName()
    {
        return "SDS DATA";
    }
    protected override string GetRequiredPrefix()
    {
        return "F2:E3:B4:87:6A:05:42:8F:31:DA";
    }
    protected override OperationStatus ExecuteCommand(string telegram)
    {
        string[] allMnemonics = AtResponseBase.SplitCommaList(telegram);
        // With a single field the model identification is taken from index 0, and with two or more
        // from index 1. An empty split result would throw here.
        int index = (allMnemonics.Length > 1 ? 1 : 0);
        AcceptModelIdentification(allMnemonics[index]);
        // The name is currently the identification passed through unchanged.
        AcceptModelName(DetectModelName(ModelIdentification));
        return MarkProcessed();
    }

    private string DetectModelName(string models)
    {
        return models;
    }
    public override string GetVersion()
    {
        return "Called at sndcp_nsapi_establish.cpp - No parse function for this MDS";
    }
    public override string ToString()
    {
        // Before ExecuteCommand runs, or when the identification is empty, "Unknown" is returned
        // instead of the prefixed form.
        if (string.IsNullOrEmpty(ModelName))
        {
            return "Unknown";
        }
        // The prefix matches the text that GetMessageName returns.
        string vlq = "SDS DATA: ";
        string result = vlq + ModelName;
        return result;
    }
}

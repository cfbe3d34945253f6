/*
 * Turns a "+GMM: " reply into a model identification and a model name. ExecuteCommand splits the
 * comma list, stores one field as the identification, then copies it unchanged into the model name
 * through DetectModelName and marks the command processed. ToString reads that name back.
 */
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
        return "+GMM: ";
    }
    protected override OperationStatus ExecuteCommand(string telegram)
    {
        string[] allMnemonics = AtResponseBase.SplitCommaList(telegram);
        // With two or more fields the second one is used, otherwise the first.
        int index = (allMnemonics.Length > 1 ? 1 : 0);
        AcceptModelIdentification(allMnemonics[index]);
        AcceptModelName(DetectModelName(ModelIdentification));
        return MarkProcessed();
    }

    private string DetectModelName(string models)
    {
        return models;
    }
    public override string GetVersion()
    {
        return "AT+GMM?";
    }
    public override string ToString()
    {
        // Before ExecuteCommand has run the name is null, so the text is "Unknown".
        if (string.IsNullOrEmpty(ModelName))
        {
            return "Unknown";
        }
        return "SDS DATA: " + ModelName;
    }
}

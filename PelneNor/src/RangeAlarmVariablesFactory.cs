/*
 * Creates the variables collection for range alarm events; a context that is not a RangeAlarmEvent
 * reaches RangeAlarmVariables as null.
 */
using System.Text;
using BosMon.Data.Variables;

internal sealed class RangeAlarmVariablesFactory : IVariablesCollectionFactory
{
    public string Name => ResourceStrings.GetString(1302180031);

    public IVariablesCollection CreateCollection(object eventArgVariableContext)
    {
        return new RangeAlarmVariables(eventArgVariableContext as PelneNor.RangeAlarm.RangeAlarmEvent);
    }
}

/*
 * Variable collection that answers one fixed name without a namespace from the first element of
 * the array given to the constructor. It hands every other lookup to the
 * ContainerVariablesCollection base.
 */
using System;
using BosMon;

sealed class FallbackVariables : BosMon.Data.Variables.ContainerVariablesCollection
{
    private String[] values;

    public FallbackVariables(String[] parameters, Object container) : base(container)
    {
        // The array is kept by reference and only null is refused; an empty array is allowed.
        if (parameters == null)
        {
            throw new BosMon.Exceptions.BosMonArgumentNullException();
        }

        values = parameters;
    }

    /// <param name="variableNamespace">May be null.</param>
    public override Boolean TryGetValue(String variableNamespace, String name, out String value)
    {
        var ns = variableNamespace;

        if (ns == null || ns.Length == 0)
        {
            if (name == StringResources.aum(835311956))
            {
                // An empty array still counts as found, with an empty string as the value.
                value = values.Length >= 1 ? values[0] : String.Empty;
                return true;
            }

            // Other names without a namespace are passed on to the base collection.
            return base.TryGetValue(variableNamespace, name, out value);
        }

        return base.TryGetValue(variableNamespace, name, out value);
    }
}

/*
 * Maps keys to types that must be assignable to T1, and creates a new instance of the registered
 * type on each successful lookup.
 */
using System;
using System.Collections.Generic;
using BosMon.Exceptions;

internal sealed class TypeRegistry<T0, T1>
{
    private readonly Dictionary<T0, Type> valueMappings;

    public TypeRegistry()
    {
        valueMappings = new Dictionary<T0, Type>();
    }

    public void Register(T0 key, Type value)
    {
        AssertTypeIsDerived(value);
        // Dictionary.Add throws on a duplicate key, so each key can be registered only once.
        valueMappings.Add(key, value);
    }

    public bool TryCreate(T0 key, out T1 result)
    {
        if (!valueMappings.TryGetValue(key, out Type type))
        {
            result = default(T1);
            return false;
        }

        // Activator.CreateInstance needs a public parameterless constructor on the registered
        // type, and throws otherwise.
        result = (T1)Activator.CreateInstance(type);
        return true;
    }

    private static void AssertTypeIsDerived(Type value)
    {
        if (value == null)
        {
            throw new BosMonArgumentNullException(nameof(value));
        }

        if (!typeof(T1).IsAssignableFrom(value))
        {
            throw new BosMonArgumentException(value.Name + " must be derived from " + typeof(T1).Name + ".");
        }
    }
}

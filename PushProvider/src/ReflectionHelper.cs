using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Security;
using System.Security.Permissions;
using System.CodeDom.Compiler;

/// <summary>Provides easy access to advanced reflection features.</summary>
[GeneratedCode("reflection-utils", "1.0.0")]
internal sealed class ReflectionHelper
{
    private static readonly object[] EmptyObjectArray = new object[0];

    #region Attributes

    /// <summary>Retrieves an attribute from a specific member.</summary>
    public static Attribute GetAttribute(MemberInfo member, Type attributeType)
    {
        if (null == member || null == attributeType || !System.Attribute.IsDefined(member, attributeType))
            return null;

        return System.Attribute.GetCustomAttribute(member, attributeType);
    }

    /// <summary>Retrieves an attribute from a specific type.</summary>
    public static Attribute GetAttribute(Type type, Type attributeType)
    {
        if (null == type || null == attributeType || !System.Attribute.IsDefined(type, attributeType))
            return null;

        return System.Attribute.GetCustomAttribute(type, attributeType);
    }

    #endregion Attributes

    #region Generics

    /// <summary>Retrieves a type's generic type parameters.</summary>
    public static Type[] GetGenericArgs(Type type)
    {
        return type.GetGenericArguments();
    }

    public static bool IsGenericListType(Type type)
    {
        if (!type.IsGenericType)
            return false;

        Type definition = type.GetGenericTypeDefinition();

        if (definition == typeof (IList<>) || definition == typeof (ICollection<>) ||
            definition == typeof (IEnumerable<>))
            return true;

        return false;
    }

    public static bool IsAssignable(Type type, Type from)
    {
        return type.IsAssignableFrom(from);
    }

    public static bool IsDictionaryType(Type type)
    {
        if (typeof (IDictionary).IsAssignableFrom(type))
            return true;

        if (!type.IsGenericType)
            return false;

        return type.GetGenericTypeDefinition() == typeof (IDictionary<,>);
    }

    public static bool IsNullableType(Type type)
    {
        if (type.IsGenericType)
            return type.GetGenericTypeDefinition() == typeof (Nullable<>);
        return false;
    }

    public static object ConvertToType(object val, Type nullableType)
    {
        return val == null
            ? null
            : Convert.ChangeType(val, Nullable.GetUnderlyingType(nullableType), CultureInfo.InvariantCulture);
    }

    #endregion

    public static bool HasValueSemantics(Type type)
    {
        return type.IsValueType;
    }

    /// <summary>Gets a list of constructors for a specific type.</summary>
    public static IEnumerable<ConstructorInfo> GetConstructors(Type type)
    {
        return type.GetConstructors();
    }

    /// <summary>Retrieves a constructor for a given set of parameter types.</summary>
    public static ConstructorInfo FindConstructor(Type type, Type[] paramTypes)
    {
        foreach (ConstructorInfo constructorInfo in GetConstructors(type))
        {
            ParameterInfo[] paramInfos = constructorInfo.GetParameters();

            if (paramTypes.Length != paramInfos.Length)
                continue;

            bool match = true;

            for (int paramIndex = 0; paramIndex < paramInfos.Length; paramIndex++)
            {
                if (paramInfos[paramIndex].ParameterType != paramTypes[paramIndex])
                {
                    match = false;
                    break;
                }
            }

            if (match)
                return constructorInfo;
        }

        return null;
    }

    #region Get members

    public static IEnumerable<PropertyInfo> GetPropertyInfos(Type type)
    {
        return
            type.GetProperties(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public |
                               BindingFlags.NonPublic);
    }

    public static IEnumerable<FieldInfo> GetFieldInfos(Type type)
    {
        return
            type.GetFields(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public |
                           BindingFlags.NonPublic);
    }

    #endregion

    #region Get Member Information

    /// <summary>Gets the Get method of a property.</summary>
    public static MethodInfo GetGetter(PropertyInfo property)
    {
        return property.GetGetMethod(true);
    }

    /// <summary>Gets the Set method for a property.</summary>
    public static MethodInfo GetSetter(PropertyInfo property)
    {
        return property.GetSetMethod(true);
    }

    #endregion

    #region Create Delegates

    /// <summary>Produces a late-bound delegate around a constructor.</summary>
    public static ArgsConstructor CreateFactory(ConstructorInfo constructorInfo)
    {
        return BuildFactory(constructorInfo);
    }

    /// <summary>Produces a late-bound delegate around a constructor.</summary>
    public static ArgsConstructor CreateFactory(Type type, Type[] paramTypes)
    {
        return BuildFactory(type, paramTypes);
    }

    /// <summary>Produces a late-bound delegate around a constructor.</summary>
    public static ArgsConstructor BuildFactory(ConstructorInfo constructorInfo)
    {
        return delegate(object[] args) { return constructorInfo.Invoke(args); };
    }

    /// <summary>Produces a late-bound delegate around a constructor.</summary>
    public static ArgsConstructor BuildFactory(Type type, Type[] paramTypes)
    {
        ConstructorInfo constructorInfo = FindConstructor(type, paramTypes);

        if (null != constructorInfo)
            return BuildFactory(constructorInfo);

        return null;
    }

    /// <summary>Produces a late-bound delegate around a property's getter.</summary>
    public static ValueGetter CreateAccessor(PropertyInfo propertyInfo)
    {
        return BuildAccessor(propertyInfo);
    }

    /// <summary>Produces a late-bound delegate around a field's getter.</summary>
    public static ValueGetter CreateAccessor(FieldInfo fieldInfo)
    {
        return BuildAccessor(fieldInfo);
    }

    /// <summary>Produces a late-bound delegate around a property's setter.</summary>
    public static ValueSetter CreateSetter(PropertyInfo propertyInfo)
    {
        return BuildSetter(propertyInfo);
    }

    /// <summary>Produces a late-bound delegate around a field's setter.</summary>
    public static ValueSetter CreateSetter(FieldInfo fieldInfo)
    {
        return BuildSetter(fieldInfo);
    }

    /// <summary>Produces a late-bound delegate around a field's setter.</summary>
    public static ValueSetter BuildSetter(FieldInfo fieldInfo)
    {
        return delegate(object target, object val) { fieldInfo.SetValue(target, val); };
    }

    /// <summary>Produces a late-bound delegate around a field's getter.</summary>
    public static ValueGetter BuildAccessor(FieldInfo fieldInfo)
    {
        return delegate(object target) { return fieldInfo.GetValue(target); };
    }

    /// <summary>Produces a late-bound delegate around a property's setter.</summary>
    public static ValueSetter BuildSetter(PropertyInfo propertyInfo)
    {
        MethodInfo setMethodInfo = GetSetter(propertyInfo);

        ValueSetter set =
            delegate(object target, object val) { setMethodInfo.Invoke(target, new[] {val}); };

        return set;
    }

    /// <summary>Produces a late-bound delegate around a property's getter.</summary>
    public static ValueGetter BuildAccessor(PropertyInfo propertyInfo)
    {
        MethodInfo getMethodInfo = GetGetter(propertyInfo);

        ValueGetter get = delegate(object target) { return getMethodInfo.Invoke(target, EmptyObjectArray); };

        return get;
    }

    #endregion

    #region Memoization

    public delegate object ArgsConstructor(params object[] args);

    public delegate void ValueSetter(object target, object val);

    public delegate object ValueGetter(object target);

    public delegate T2 KeyedFactory<T1, T2>(T1 key);

    /// <summary>A dictionary that produces missing values with a factory and keeps them.
    ///     Note: This memoization algorithm does not make assumptions about thread blocking.
    ///     If two threads try to get the data it has to generate at the same time, it will do it twice!</summary>
    /// <typeparam name="T1">The function's input type.</typeparam>
    /// <typeparam name="T2">The function's output type.</typeparam>
    public sealed class CachedDictionary<T1, T2> : IDictionary<T1, T2>
    {
        private readonly KeyedFactory<T1, T2> _factory;

        private readonly object _mutationLock = new object();

        private Dictionary<T1, T2> _synchronized = new Dictionary<T1, T2>();

        public CachedDictionary(KeyedFactory<T1, T2> factory)
        {
            _factory = factory;
        }

        private T2 Get(T1 key)
        {
            if (_synchronized == null)
                return Fallback(key);

            T2 result;

            return _synchronized.TryGetValue(key, out result) ? result : Fallback(key);
        }

        private T2 Fallback(T1 key)
        {
            T2 generatedValue = _factory(key);

            lock (_mutationLock)
            {
                if (_synchronized == null)
                {
                    _synchronized = new Dictionary<T1, T2> {[key] = generatedValue};
                }
                else
                {
                    T2 value;

                    if (_synchronized.TryGetValue(key, out value))
                        return value;

                    Dictionary<T1, T2> clone = new Dictionary<T1, T2>(_synchronized);
                    clone[key] = generatedValue;

                    _synchronized = clone;
                }
            }

            return generatedValue;
        }

        #region Type Abstraction

        public void Add(T1 key, T2 value)
        {
            throw new NotSupportedException();
        }

        public bool ContainsKey(T1 key)
        {
            return _synchronized.ContainsKey(key);
        }

        public ICollection<T1> Keys => _synchronized.Keys;

        public bool Remove(T1 key)
        {
            throw new NotSupportedException();
        }

        public bool TryGetValue(T1 key, out T2 value)
        {
            value = this[key];

            return true;
        }

        public ICollection<T2> Values => _synchronized.Values;

        public T2 this[T1 key]
        {
            get { return Get(key); }
            set { throw new NotSupportedException(); }
        }

        public void Add(KeyValuePair<T1, T2> item)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        public bool Contains(KeyValuePair<T1, T2> item)
        {
            throw new NotSupportedException();
        }

        public void CopyTo(KeyValuePair<T1, T2>[] array, int arrayIndex)
        {
            throw new NotSupportedException();
        }

        public int Count => _synchronized.Count;

        public bool IsReadOnly
        {
            get { throw new NotSupportedException(); }
        }

        public bool Remove(KeyValuePair<T1, T2> item)
        {
            throw new NotSupportedException();
        }

        public IEnumerator<KeyValuePair<T1, T2>> GetEnumerator()
        {
            return _synchronized.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _synchronized.GetEnumerator();
        }

        #endregion
    }

    #endregion
}

/*
 * Maps string identifiers to creator delegates that build an object from a JsonObject. Add
 * registers one creator per identifier and returns the factory, so registrations can be chained.
 * Deserialize with an identifier looks its creator up directly. The other Deserialize and
 * TryDeserialize scan the registered identifiers instead, and use the first one that is a key in
 * the given object and holds a nested JsonObject, which is passed to that creator.
 */
using BosMon.Exceptions;
using BosMon.Utils;
using System;
using System.Collections.Generic;

namespace BosMon.Data.Serialization
{
    public class BosMonJsonDeserializationFactory : IBosMonReadonlyJsonDeserializationFactory
    {
        private class Holder
        {
            public readonly string Identifier;
            public readonly Func<JsonObject, object> Creator;

            public Holder( string identifier, Func<JsonObject, object> creator )
            {
                Identifier = identifier;
                Creator = creator;
            }
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a duplicate key, so each identifier can be
        /// registered only once.
        /// </summary>
        private Dictionary<string, Holder> m_classes = new Dictionary<string, Holder>();

        public BosMonJsonDeserializationFactory Add( string identifier, Func<JsonObject, object> creator )
        {
            m_classes.Add(identifier, new Holder(identifier, creator));
            return this;
        }

        public object Deserialize( string identifier, JsonObject obj )
        {
            Holder ch;
            if (!m_classes.TryGetValue(identifier, out ch))
            {
                // An unknown identifier is an error here; TryDeserialize is the variant that
                // reports a miss without throwing.
                throw new BosMonNotFoundException("No deserializer registered for \""+identifier+"\"");
            }
            return ch.Creator(obj);
        }

        public object Deserialize( JsonObject obj )
        {
            // Dictionary key order is not defined, so if obj holds several registered keys, the
            // creator that is used is not guaranteed.
            foreach (string key in m_classes.Keys)
            {
                object o;
                JsonObject jo;
                // A registered key whose value is not a JsonObject is skipped, and the scan goes
                // on with the next identifier.
                if (obj.TryGetValue(key, out o) && (jo = o as JsonObject) != null)
                {
                    return m_classes[key].Creator(jo);
                }
            }
            // Reached when no registered key wraps a JsonObject, which includes an empty obj.
            throw new BosMonNotFoundException();
        }

        public bool TryDeserialize( JsonObject jsObj, out object obj )
        {
            foreach (string key in m_classes.Keys)
            {
                object o;
                JsonObject jo;
                if (jsObj.TryGetValue(key, out o) && (jo = o as JsonObject) != null)
                {
                    obj = m_classes[key].Creator(jo);
                    return true;
                }
            }
            
            obj = null;
            return false;
        }
    }
}

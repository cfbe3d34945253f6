/*
 * Keeps a named account tag and its rules in a lazy array that stores rule ids and resolves them
 * to rule objects on demand. Every property setter, including those Import calls, raises both
 * modified events. The rules persist as a JSON object whose "allowed" key holds the rule ids.
 * GetValue writes that key through a private helper that wraps SerializeValues in Begin/End, and
 * SetValue reads it back through ParseJsonValue; subclasses can override both to add keys.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;
using System.Text;
using BosMon.Collections;
using BosMon.Data.Serialization;
using BosMon.Utils;

#endregion

namespace BosMon.UserManagement
{
    public class AccountTag : IId, IObservableItem<AccountTag>, IAccountTag
    {
        private int m_id;
        private string m_name;
        private string m_description;
        private bool m_isGroup;
        /// <summary>
        /// The field is readonly, so Clone and Import copy rule state into it rather than replacing
        /// the object.
        /// </summary>
        private readonly LazyTagRulesArray m_tagRules = new LazyTagRulesArray();

        public event ItemModifiedEventHandler<AccountTag> ObservableItemModifiedEvent;

        public event ItemModifiedEventHandler<IAccountTag> ItemModifiedEvent;

        public AccountTag(int id, string name)
        {
            m_id = id;
            m_name = name;
        }

        private AccountTag(int id, string name, string description, bool isGroup)
        {
            m_id = id;
            m_name = name;
            m_description = description;
            m_isGroup = isGroup;
        }

        public bool Editable
        {
            get { return true; }
        }

        public int Id
        {
            get { return m_id; }
            set
            {
                m_id = value;
                RaiseModifiedEvent();
            }
        }

        public bool IsGroup
        {
            get { return m_isGroup; }
            set
            {
                m_isGroup = value;
                RaiseModifiedEvent();
            }
        }

        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
                RaiseModifiedEvent();
            }
        }

        public string Description
        {
            get
            {
                return m_description;
            }
            set
            {
                m_description = value;
                RaiseModifiedEvent();
            }
        }

        /// <summary>
        /// Setting replaces the whole rule set and raises both modified events.
        /// </summary>
        public ITagRule[] TagRules
        {
            get { return m_tagRules.ToArray(); }
            set
            {
                m_tagRules.Values = value;
                RaiseModifiedEvent();
            }
        }

        /// <summary>
        /// Turns a null TagRules array into an empty sequence; as an iterator, it reads the array
        /// only once enumeration starts.
        /// </summary>
        public IEnumerable<ITagRule> GetTagRules()
        {
            var rules = TagRules;
            if (rules != null)
            {
                foreach (var rule in rules)
                {
                    yield return rule;
                }
            }
        }

        /// <summary>
        /// Sets only the rule ids, without resolving them and without raising events; a missing or
        /// non-integer "allowed" entry leaves the rules unchanged.
        /// </summary>
        protected virtual void ParseJsonValue(IDictionary<string, object> dictionary)
        {
            object allowedObj;
            int[] allowedArray;
            if (dictionary.TryGetValue("allowed", out allowedObj) &&
                SimpleJson.TryConvertToIntArray(allowedObj, out allowedArray))
            {
                m_tagRules.Ids = allowedArray;
            }
        }

        /// <summary>
        /// Null text, text that is not a JSON object, or a null dictionary is ignored, so a bad
        /// value never clears the existing rules.
        /// </summary>
        public virtual void SetValue(string value)
        {
            IDictionary<string, object> dictionary;
            if (value != null && SimpleJson.TryDeserializeDictionary(value, out dictionary) && dictionary != null)
            {
                ParseJsonValue(dictionary);
            }
        }

        /// <summary>
        /// Produces the form SetValue reads back; for example, rules with ids 3 and 7 give an
        /// "allowed" entry holding 3 and 7.
        /// </summary>
        public virtual string GetValue()
        {
            return new BosMonJsonSerializationWriter(true, true, 0).Serialize(new ValuesSerializationHelper(this));
        }

        /// <summary>
        /// The observable-item event fires before the interface event, and each gets this tag as
        /// sender and in its args.
        /// </summary>
        protected void RaiseModifiedEvent()
        {
            if (ObservableItemModifiedEvent != null)
            {
                ObservableItemModifiedEvent(this, new ItemModifiedEventArgs<AccountTag>(this));
            }
            ItemModifiedEvent?.Invoke(this, new ItemModifiedEventArgs<IAccountTag>(this));
        }

        /// <summary>
        /// Event subscribers are not carried over to the copy.
        /// </summary>
        public object Clone()
        {
            var tag = new AccountTag(m_id, m_name, m_description, m_isGroup);
            tag.m_tagRules.CopyFrom(m_tagRules);
            return tag;
        }

        /// <summary>
        /// Keeps this tag's Id; each of the three setters raises both events, while the rule copy
        /// raises none.
        /// </summary>
        public void Import(AccountTag tag)
        {
            Name = tag.Name;
            Description = tag.Description;
            IsGroup = tag.IsGroup;
            m_tagRules.CopyFrom(tag.m_tagRules);
        }

        /// <summary>
        /// Throws InvalidCastException for any other IAccountTag implementation.
        /// </summary>
        void IAccountTag.Import(IAccountTag tag)
        {
            Import((AccountTag)tag);
        }

        protected virtual void SerializeValues(IBosMonSerializationWriter writer,
            IBosMonSerializationAdditionalInfo additionalInfo)
        {
            writer.Write("allowed", (IEnumerable<int>)m_tagRules.Ids);
        }

        private class ValuesSerializationHelper : IBosMonSerializable
        {
            private readonly AccountTag Parent;

            public ValuesSerializationHelper(AccountTag parent)
            {
                this.Parent = parent;
            }

            public void GetSerializedData(IBosMonSerializationWriter writer,
                IBosMonSerializationAdditionalInfo additionalInfo)
            {
                writer.Begin();
                Parent.SerializeValues(writer, additionalInfo);
                writer.End();
            }

            public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
            {
                return "";
            }
        }

        /// <summary>
        /// For example, a group tag with rules described "A" and "B" yields "Gruppe, A, B", and a
        /// non-group tag with no rules yields an empty string.
        /// </summary>
        public string GetRulesDescription()
        {
            var sb = new StringBuilder();
            if (IsGroup) { sb.Append("Gruppe"); }
            var rules = m_tagRules.Values;
            if (rules != null)
            {
                foreach (var rule in rules)
                {
                    if (sb.Length > 0) { sb.Append(", "); }
                    sb.Append(rule.Description);
                }
            }
            return sb.ToString();
        }

        public override string ToString()
        {
            return Name;
        }
    }
}

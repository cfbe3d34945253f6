/*
 * Builds JSON text into a caller-supplied StringBuilder by letting each serializable object drive
 * the writer. Serialize sets up a fresh SerializationState and calls the object's
 * GetSerializedData, which must call Begin, any Writes and End, or call WritePreSerialized, or
 * call nothing at all. A small state machine checks that order and throws
 * BosMonIllegalStateException when it is broken, rolling the builder back on an incomplete
 * traversal. Nested objects and object arrays recurse through SerializeNested, which saves and
 * restores the current state and the brace flag around an inner Serialize on the same builder. A
 * shared separator flag places commas between members, and ContextKey lets callers cache finished
 * output per writer configuration and position.
 */
using BosMon.Exceptions;
using BosMon.Extensions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace BosMon.Data.Serialization
{
    public class BosMonJsonSerializationWriter : IBosMonSerializationWriter, IBosMonSerializer, ISerializationCacheKeyProvider
    {
        /// <summary>
        /// Per-call bookkeeping for one Serialize run: the traversal step, where this object's
        /// output starts in the builder, the object itself and its formatted tag.
        /// </summary>
        private class SerializationState
        {
            /// <summary>
            /// Steps of the Begin/Write/End protocol; None means no Serialize call is in progress,
            /// and a new state starts at BeforeBegin through the constructor.
            /// </summary>
            public enum STATE
            {
                None,
                BeforeBegin,
                AfterBegin,
                AfterWrite,
                AfterEnd
            }

            public STATE State;

            /// <summary>
            /// Builder length when this Serialize call started; GetWritten returns text from here,
            /// and a failed traversal truncates back to it.
            /// </summary>
            public int SbStartPosition;

            public IBosMonSerializable Object;

            public string Tag;

            public SerializationState()
            {
                State = STATE.BeforeBegin;
            }
        }

        private StringBuilder m_stringBuilder;

        /// <summary>
        /// Starts as None so GetWritten and every write method throw until Serialize installs a
        /// real state.
        /// </summary>
        private SerializationState m_state = new SerializationState
        {
            State = SerializationState.STATE.None
        };

        /// <summary>
        /// When true, Begin and End wrap the object in its own braces; SerializeNested clears it
        /// for keyed nested objects so their members go straight into the parent's braces, and sets
        /// it for array elements.
        /// </summary>
        private bool m_needOpenCloseCurlySpace = true;

        /// <summary>
        /// Set after each emitted member and consumed by the next one to prepend a comma; Begin
        /// clears it so the first member of an object gets none.
        /// </summary>
        private bool m_separatorNeeded;

        /// <summary>
        /// When true, null or empty strings, null arrays and null nested objects are skipped
        /// instead of written.
        /// </summary>
        private readonly bool m_omitEmptyElements;

        /// <summary>
        /// Zero or below turns key truncation off in FormatKey.
        /// </summary>
        private readonly int m_limitKeyLength;

        private readonly bool m_keyToLower;

        public string Name => "JSON";

        /// <summary>
        /// Cached output includes the tag wrapper and the outer braces, so the key carries the
        /// current Tag and brace flag along with the formatting options; two writers with equal
        /// options at the same kind of position give the same key.
        /// </summary>
        string ISerializationCacheKeyProvider.ContextKey => GetType().FullName + "|" + m_omitEmptyElements + "|" + m_keyToLower + "|" + m_limitKeyLength + "|" + (m_state.Tag ?? "") + "|" + m_needOpenCloseCurlySpace;

        public BosMonJsonSerializationWriter(bool omitEmptyElements, int limitKeyLength)
            : this(omitEmptyElements, true, limitKeyLength)
        {
        }

        public BosMonJsonSerializationWriter(bool omitEmptyElements = false, bool keyToLower = true, int limitKeyLength = 0)
        {
            m_omitEmptyElements = omitEmptyElements;
            m_limitKeyLength = limitKeyLength;
            m_keyToLower = keyToLower;
        }

        public static string Encode(string s)
        {
            if (s == null || s.Length == 0)
            {
                return "";
            }
            char c = '\0';
            int i = 0;
            int length = s.Length;
            StringBuilder stringBuilder = new StringBuilder(length + 4);
            for (i = 0; i < length; i++)
            {
                c = s[i];
                switch (c)
                {
                    case '\\':
                    case '"':
                        stringBuilder.Append('\\');
                        stringBuilder.Append(c);
                        break;
                    // The forward slash is escaped as well, which JSON permits but does not
                    // require.
                    case '/':
                        stringBuilder.Append('\\');
                        stringBuilder.Append(c);
                        break;
                    case '\b':
                        stringBuilder.Append("\\b");
                        break;
                    case '\t':
                        stringBuilder.Append("\\t");
                        break;
                    case '\n':
                        stringBuilder.Append("\\n");
                        break;
                    case '\f':
                        stringBuilder.Append("\\f");
                        break;
                    case '\r':
                        stringBuilder.Append("\\r");
                        break;
                    default:
                        if (c < ' ')
                        {
                            stringBuilder.Append("\\u").Append(((int)c).ToString("X4"));
                        }
                        else
                        {
                            stringBuilder.Append(c);
                        }
                        break;
                }
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Returns everything appended since the current Serialize call began, including braces and
        /// the tag wrapper; inside a nested call this is only the nested object's text, because
        /// m_state then belongs to that call.
        /// </summary>
        public string GetWritten()
        {
            if (m_state.State == SerializationState.STATE.None)
            {
                throw new BosMonIllegalStateException("GetWritten() called outside of Serialize()");
            }
            if (m_state.SbStartPosition >= 0)
            {
                return m_stringBuilder.ToString(m_state.SbStartPosition, m_stringBuilder.Length - m_state.SbStartPosition);
            }
            return string.Empty;
        }

        /// <summary>
        /// Appends finished text in place of a Begin/Write/End sequence and jumps straight to
        /// AfterEnd, so it is accepted only as the first and sole step of a Serialize call; the
        /// text is appended unchanged.
        /// </summary>
        public void WritePreSerialized(string data)
        {
            if (m_state.State != SerializationState.STATE.BeforeBegin)
            {
                throw new BosMonIllegalStateException("WriteSerialized() called not correctly");
            }
            m_stringBuilder.Append(data);
            m_state.State = SerializationState.STATE.AfterEnd;
        }

        /// <summary>
        /// Opens the object: with braces enabled and tag "alarm" the builder gets {"alarm":{ while
        /// without braces and without a tag nothing is written and the members join the enclosing
        /// object directly.
        /// </summary>
        public void Begin()
        {
            if (m_state.State != SerializationState.STATE.BeforeBegin)
            {
                throw new BosMonIllegalStateException("Begin() called not correctly");
            }
            CreateOpenCurlyBraceIfNeeded();
            if (!string.IsNullOrEmpty(m_state.Tag))
            {
                m_stringBuilder.Append("\"" + m_state.Tag + "\":{");
            }
            // Resetting here keeps a comma off the first member; any comma needed in the parent
            // was already written by the caller before the nested call.
            m_separatorNeeded = false;
            m_state.State = SerializationState.STATE.AfterBegin;
        }

        /// <summary>
        /// Closes in reverse order of Begin, so the example above ends with }}; End is allowed
        /// directly after Begin, which gives an empty object.
        /// </summary>
        public void End()
        {
            if (m_state.State != SerializationState.STATE.AfterBegin && m_state.State != SerializationState.STATE.AfterWrite)
            {
                throw new BosMonIllegalStateException("End() called not correctly");
            }
            if (!string.IsNullOrEmpty(m_state.Tag))
            {
                m_stringBuilder.Append("}");
            }
            CreateCloseCurlyBraceIfNeeded();
            m_state.State = SerializationState.STATE.AfterEnd;
        }

        private void CheckWriteState()
        {
            if (m_state.State != SerializationState.STATE.AfterWrite && m_state.State != SerializationState.STATE.AfterBegin)
            {
                throw new BosMonIllegalStateException("Write() called not correctly");
            }
        }

        private void CreateSeparatorIfNeeded()
        {
            if (m_separatorNeeded)
            {
                m_stringBuilder.Append(",");
                m_separatorNeeded = false;
            }
        }

        private void CreateCloseCurlyBraceIfNeeded()
        {
            if (m_needOpenCloseCurlySpace)
            {
                m_stringBuilder.Append("}");
            }
        }

        private void CreateOpenCurlyBraceIfNeeded()
        {
            if (m_needOpenCloseCurlySpace)
            {
                m_stringBuilder.Append("{");
            }
        }

        /// <summary>
        /// Applies the key length limit first and lower-casing second, to member keys and to the
        /// tag alike; with limit 0 and lowering on, "Station" becomes "station".
        /// </summary>
        private string FormatKey(string key)
        {
            if (m_limitKeyLength > 0)
            {
                key = key.Truncate(m_limitKeyLength);
            }
            if (m_keyToLower)
            {
                key = key.ToLowerInvariant();
            }
            return key;
        }

        /// <summary>
        /// Each scalar Write checks the state, adds a pending comma, formats the key, appends
        /// "key":value and then marks that the next member needs a comma.
        /// </summary>
        public void Write(string key, int value)
        {
            CheckWriteState();
            CreateSeparatorIfNeeded();
            key = FormatKey(key);
            m_stringBuilder.Append("\"" + key + "\":" + value.ToString(CultureInfo.InvariantCulture));
            m_state.State = SerializationState.STATE.AfterWrite;
            m_separatorNeeded = true;
        }

        public void Write(string key, double value)
        {
            CheckWriteState();
            CreateSeparatorIfNeeded();
            key = FormatKey(key);
            // "R" round-trip format with invariant culture lets a value such as 0.1 parse back to
            // the same double and always uses a dot as decimal separator, whatever the current
            // culture.
            m_stringBuilder.Append("\"" + key + "\":" + value.ToString("R", CultureInfo.InvariantCulture));
            m_state.State = SerializationState.STATE.AfterWrite;
            m_separatorNeeded = true;
        }

        public void Write(string key, long value)
        {
            CheckWriteState();
            CreateSeparatorIfNeeded();
            key = FormatKey(key);
            m_stringBuilder.Append("\"" + key + "\":" + value.ToString(CultureInfo.InvariantCulture));
            m_state.State = SerializationState.STATE.AfterWrite;
            m_separatorNeeded = true;
        }

        public void Write(string key, string value)
        {
            CheckWriteState();
            // With omission on, null or empty values are skipped entirely and leave state and
            // separator untouched; otherwise null is written as an empty string, not as JSON null.
            if (!string.IsNullOrEmpty(value) || !m_omitEmptyElements)
            {
                CreateSeparatorIfNeeded();
                key = FormatKey(key);
                m_stringBuilder.Append("\"" + key + "\":\"" + Encode(value) + "\"");
                m_state.State = SerializationState.STATE.AfterWrite;
                m_separatorNeeded = true;
            }
        }

        /// <summary>
        /// Shared body of the scalar array overloads: a null sequence is skipped when omitting,
        /// else written as [], and each element is turned into text by formatElement and joined by
        /// commas; ints 1 and 2 under key "Ids" give "ids":[1,2] with lower-casing on.
        /// </summary>
        private void WriteArray<T>(string key, IEnumerable<T> values, Func<T, string> formatElement)
        {
            CheckWriteState();
            if (values == null && m_omitEmptyElements)
            {
                return;
            }
            CreateSeparatorIfNeeded();
            m_stringBuilder.Append('"').Append(FormatKey(key)).Append("\":[");
            if (values != null)
            {
                bool first = true;
                foreach (T value in values)
                {
                    if (!first)
                    {
                        m_stringBuilder.Append(',');
                    }
                    m_stringBuilder.Append(formatElement(value));
                    first = false;
                }
            }
            m_stringBuilder.Append(']');
            m_state.State = SerializationState.STATE.AfterWrite;
            m_separatorNeeded = true;
        }

        public void Write(string key, IEnumerable<string> values)
        {
            WriteArray(key, values, (string v) => "\"" + Encode(v) + "\"");
        }

        public void Write(string key, IEnumerable<bool> values)
        {
            WriteArray(key, values, (bool v) => v ? "true" : "false");
        }

        public void Write(string key, IEnumerable<int> values)
        {
            WriteArray(key, values, (int v) => v.ToString(CultureInfo.InvariantCulture));
        }

        public void Write(string key, IEnumerable<long> values)
        {
            WriteArray(key, values, (long v) => v.ToString(CultureInfo.InvariantCulture));
        }

        public void Write(string key, bool value)
        {
            CheckWriteState();
            CreateSeparatorIfNeeded();
            key = FormatKey(key);
            m_stringBuilder.Append("\"" + key + "\":" + (value ? "true" : "false"));
            m_state.State = SerializationState.STATE.AfterWrite;
            m_separatorNeeded = true;
        }

        /// <summary>
        /// Keys the object by its own serialized object name; a null value writes nothing, though
        /// the state is still checked.
        /// </summary>
        public void Write(IBosMonSerializable value, IBosMonSerializationAdditionalInfo additionalInfo)
        {
            if (value == null)
            {
                CheckWriteState();
            }
            else
            {
                Write(value.GetSerializedObjectName(additionalInfo), value, additionalInfo);
            }
        }

        public void Write(string key, IBosMonSerializable value, IBosMonSerializationAdditionalInfo additionalInfo)
        {
            CheckWriteState();
            // A null object becomes "key":null unless omission is on or there is no key.
            if (value == null)
            {
                if (!m_omitEmptyElements && key != null)
                {
                    CreateSeparatorIfNeeded();
                    m_stringBuilder.Append('"').Append(FormatKey(key)).Append("\":null");
                    m_state.State = SerializationState.STATE.AfterWrite;
                    m_separatorNeeded = true;
                }
                return;
            }
            // Remembers length and separator flag from before the comma so both can be restored if
            // the nested object writes nothing; if the object stays in BeforeBegin, the comma just
            // added is removed and the next member adds it again.
            int length = m_stringBuilder.Length;
            bool separatorNeeded = m_separatorNeeded;
            CreateSeparatorIfNeeded();
            int lengthBeforeElement = m_stringBuilder.Length;
            // No braces here: with a key the nested object appears as "key":{...}, with no key its
            // members are merged into the current object.
            SerializeNested(value, key, withCurlyBraces: false, additionalInfo);
            if (m_stringBuilder.Length == lengthBeforeElement)
            {
                m_stringBuilder.Length = length;
                m_separatorNeeded = separatorNeeded;
            }
            else
            {
                m_state.State = SerializationState.STATE.AfterWrite;
                m_separatorNeeded = true;
            }
        }

        public void Write(string key, IEnumerable<IBosMonSerializable> values, IBosMonSerializationAdditionalInfo additionalInfo)
        {
            WriteSerializableArray(key, values, additionalInfo, withObjectName: true);
        }

        public void WriteAsArray(string key, IEnumerable<IBosMonSerializable> values, IBosMonSerializationAdditionalInfo additionalInfo)
        {
            WriteSerializableArray(key, values, additionalInfo, withObjectName: false);
        }

        /// <summary>
        /// Writes a keyed JSON array of objects, each in its own braces; with withObjectName each
        /// element is further wrapped as {"name":{...}}, otherwise it is a bare {...}. Null
        /// elements are skipped.
        /// </summary>
        private void WriteSerializableArray(string key, IEnumerable<IBosMonSerializable> values, IBosMonSerializationAdditionalInfo additionalInfo, bool withObjectName)
        {
            CheckWriteState();
            if (values == null && m_omitEmptyElements)
            {
                return;
            }
            CreateSeparatorIfNeeded();
            m_stringBuilder.Append('"').Append(FormatKey(key)).Append("\":[");
            if (values != null)
            {
                bool first = true;
                foreach (IBosMonSerializable value in values)
                {
                    if (value == null)
                    {
                        continue;
                    }
                    // Length before the comma; an element that writes nothing is cut off together
                    // with its comma and leaves first unchanged, so no stray comma stays in the
                    // array.
                    int length = m_stringBuilder.Length;
                    if (!first)
                    {
                        m_stringBuilder.Append(',');
                    }
                    int lengthBeforeElement = m_stringBuilder.Length;
                    SerializeNested(value, withObjectName ? value.GetSerializedObjectName(additionalInfo) : null, withCurlyBraces: true, additionalInfo);
                    if (m_stringBuilder.Length == lengthBeforeElement)
                    {
                        m_stringBuilder.Length = length;
                    }
                    else
                    {
                        first = false;
                    }
                }
            }
            m_stringBuilder.Append(']');
            m_state.State = SerializationState.STATE.AfterWrite;
            m_separatorNeeded = true;
        }

        /// <summary>
        /// Runs an inner Serialize on the same builder; the inner call replaces m_state and ends by
        /// setting it to None, so the outer state and brace flag are put back in finally, also when
        /// the inner call throws.
        /// </summary>
        private void SerializeNested(IBosMonSerializable value, string tag, bool withCurlyBraces, IBosMonSerializationAdditionalInfo additionalInfo)
        {
            SerializationState state = m_state;
            bool needOpenCloseCurlySpace = m_needOpenCloseCurlySpace;
            m_needOpenCloseCurlySpace = withCurlyBraces;
            try
            {
                Serialize(value, tag, m_stringBuilder, additionalInfo);
            }
            finally
            {
                m_needOpenCloseCurlySpace = needOpenCloseCurlySpace;
                m_state = state;
            }
        }

        public string Serialize(IBosMonSerializable data)
        {
            StringBuilder stringBuilder = new StringBuilder();
            Serialize(data, stringBuilder);
            return stringBuilder.ToString();
        }

        public string Serialize(IBosMonSerializable data, string tag, IBosMonSerializationAdditionalInfo additionalInfo)
        {
            StringBuilder stringBuilder = new StringBuilder();
            Serialize(data, tag, stringBuilder, additionalInfo);
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Uses the object's own name, obtained with null additional info, as the tag.
        /// </summary>
        public void Serialize(IBosMonSerializable data, StringBuilder sb)
        {
            Serialize(data, data.GetSerializedObjectName(null), sb, null);
        }

        /// <summary>
        /// Entry point of every traversal: binds the builder, formats the tag like a key and gives
        /// this call a fresh state starting at BeforeBegin.
        /// </summary>
        public void Serialize(IBosMonSerializable data, string tag, StringBuilder sb, IBosMonSerializationAdditionalInfo additionalInfo)
        {
            m_stringBuilder = sb;
            if (!string.IsNullOrEmpty(tag))
            {
                tag = FormatKey(tag);
            }
            m_state = new SerializationState
            {
                Object = data,
                Tag = tag,
                SbStartPosition = sb.Length
            };
            try
            {
                data.GetSerializedData(this, additionalInfo);
                // Ending in BeforeBegin means the object wrote nothing and is accepted; any state
                // other than AfterEnd means Begin without End, so the partial text is cut off
                // before throwing.
                if (m_state.State != SerializationState.STATE.BeforeBegin && m_state.State != SerializationState.STATE.AfterEnd)
                {
                    m_stringBuilder.Length = m_state.SbStartPosition;
                    throw new BosMonIllegalStateException("Serialization procedure not traversed correctly");
                }
            }
            finally
            {
                // If anything beyond BeforeBegin happened the separator flag is set; the state
                // then becomes None, so GetWritten and the write methods throw until the next call
                // or until SerializeNested restores the outer state.
                if (m_state.State != SerializationState.STATE.BeforeBegin)
                {
                    m_separatorNeeded = true;
                }
                m_state.State = SerializationState.STATE.None;
            }
        }
    }
}

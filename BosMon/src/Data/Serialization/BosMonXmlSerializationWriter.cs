using System;
using System.Text;
using BosMon.Exceptions;
using System.Collections.Generic;
using System.Globalization;

namespace BosMon.Data.Serialization
{
    /// <summary>
    /// Builds XML into a shared StringBuilder through a state machine: each object goes
    /// BeforeBegin, Begin, any number of Write calls, then End. Nested objects are serialized
    /// recursively into the same buffer and the caller's state is restored afterwards.
    /// </summary>
    public class BosMonXmlSerializationWriter : IBosMonSerializationWriter, IBosMonSerializer, ISerializationCacheKeyProvider
    {
        private StringBuilder m_stringBuilder;
        /// <summary>
        /// Starts as None so GetWritten throws until Serialize has run at least once.
        /// </summary>
        private SerializationState m_state = new SerializationState { State = SerializationState.STATE.None };
        private EMPTY_ELEMENT_OPTIONS m_emptyElementOptions = EMPTY_ELEMENT_OPTIONS.ShortenEmptyElements;
        /// <summary>
        /// True when no start tag is left open. Begin leaves "&lt;tag attrs" unterminated so End
        /// can still choose between "/&gt;" and a full closing tag.
        /// </summary>
        private bool m_tagClosed = true;

        public BosMonXmlSerializationWriter(EMPTY_ELEMENT_OPTIONS emptyElementOptions = EMPTY_ELEMENT_OPTIONS.ShortenEmptyElements)
        {
            this.m_emptyElementOptions = emptyElementOptions;
        }

        public string Name
        {
            get { return "XML"; }
        }

        string ISerializationCacheKeyProvider.ContextKey
        {
            get
            {
                // The key includes the empty-element rule and the current tag because both change
                // the produced text, so output cached under one setting is not reused under
                // another.
                return string.Format("{0}|{1}|{2}", GetType().FullName, m_emptyElementOptions, m_state.Tag);
            }
        }

        public enum EMPTY_ELEMENT_OPTIONS
        {
            None = 0,
            ShortenEmptyElements,
            OmitEmptyElements,
            // names callers use: empty elements as <a></a>, as <a/>, or left out
            NONE = None, NoneAsNull = None, FULL_END_TAG = None, PREFIX_AND_SUFFIX = None,
            SELF_CLOSING_TAG_INCLUDED_IN_START_TAG = ShortenEmptyElements, EMPTY_TAGS = ShortenEmptyElements, NO_SPACE = ShortenEmptyElements, WRITE_EMPTY_ELEMENTS_NO_START = ShortenEmptyElements,
            OMIT = OmitEmptyElements, EMPTY_ELEMENT_OPTIONS_SKIP = OmitEmptyElements
        }

        public EMPTY_ELEMENT_OPTIONS EmptyElementOptions
        {
            get { return m_emptyElementOptions; }
            set { m_emptyElementOptions = value; }
        }

        #region private methods

        /// <summary>
        /// Every attribute needs a non-empty key and a non-null value; the first bad one throws,
        /// and the attributes written before it stay in the buffer.
        /// </summary>
        private void CreateProperties(IEnumerable<BosMonXmlProperty> properties)
        {
            if (properties != null)
            {
                foreach (BosMonXmlProperty property in properties)
                {
                    if (string.IsNullOrEmpty(property.Key) || property.Value == null)
                    {
                        throw new BosMonArgumentNullException();
                    }

                    this.m_stringBuilder.Append(" " + property.Key + "=\"" + EscapeForXml(property.Value) + "\"");
                }
            }
        }

        private static void CreateProperties(StringBuilder sb, IEnumerable<BosMonXmlProperty> properties)
        {
            if (properties != null)
            {
                foreach (BosMonXmlProperty property in properties)
                {
                    if (string.IsNullOrEmpty(property.Key) || property.Value == null)
                    {
                        throw new BosMonArgumentNullException();
                    }

                    sb.Append(" " + property.Key + "=\"" + EscapeForXml(property.Value) + "\"");
                }
            }
        }

        /// <summary>
        /// Every child write calls this first, so an element that received children gets "&gt;" and
        /// End then writes a full closing tag instead of "/&gt;".
        /// </summary>
        private void CloseTagIfNeeded()
        {
            if (!m_tagClosed)
            {
                this.m_stringBuilder.AppendLine(">");
                m_tagClosed = true;
            }
        }

        /// <summary>
        /// Child element names are lower-cased invariantly; the object's own tag from Serialize is
        /// used unchanged.
        /// </summary>
        private static string FormatKey(string key)
        {
            return key.ToLowerInvariant();
        }

        #endregion

        private class SerializationState
        {
            public enum STATE
            {
                None,                                   // Не в режима сериализации
                BeforeBegin,                            // Сериализация объекта, но Begin() еще не вызывалось
                AfterBegin,                             // После Begin()
                AfterWrite,                             // После одного или нескольких Write()
                AfterEnd                                // После End()
            };

            public STATE State;                         // Состояние сериализации
            public String Tag;                          // Тэг текущего объекта в буфере вывода (null, если тэг относится не к данному объекту)
            public Int32 SbStartPosition;               // Позиция, в которой начинается данный объект в буфере вывода
            public IBosMonSerializable Object;           // Сериализуемый объект

            /// <summary>
            /// Конструктор по умолчанию
            /// </summary>
            public SerializationState()
            {
                State = STATE.BeforeBegin;
            }
        }

        /// <summary>
        /// Полностью сериализованный объект
        /// </summary>
        /// <returns>Сериализованная строка</returns>
        public string GetWritten()
        {
            if (m_state.State == SerializationState.STATE.None)
            {
                throw new BosMonIllegalStateException("GetWritten() called outside of Serialize()");
            }

            // Returns only the text of the current object, from its start position to the end of
            // the shared buffer, not everything already written by earlier callers.
            return this.m_state.SbStartPosition < 0 ? string.Empty : this.m_stringBuilder.ToString(this.m_state.SbStartPosition, (this.m_stringBuilder.Length - this.m_state.SbStartPosition));
        }

        /// <summary>
        /// Записать в поток открывающий тэг объекта
        /// </summary>
        /// <param name="tag">Имя объекта</param>
        public void OpenTag(System.Text.StringBuilder sb, string tag)
        {
            sb.AppendLine("<" + tag + ">");
        }
		        
		/// <summary>
        /// Возвращает открывающий тэг объекта
        /// </summary>
        /// <param name="tag">Имя объекта</param>
        public string OpenTag(string tag)
        {
            return "<" + tag + ">";
		}
        
		/// <summary>
        /// Возвращает открывающий тэг объекта со свойствами
        /// </summary>
        /// <param name="tag">Имя объекта</param>
        public string OpenTag(string tag, BosMonXmlProperty[] properties)
        {
            System.Text.StringBuilder s = new System.Text.StringBuilder();
            s.Append("<");
            s.Append(tag);
            CreateProperties(s, properties);
            s.Append(">");
            return s.ToString();
        }

        /// <summary>
        /// Записать в поток закрывабщий тэг объекта
        /// </summary>
        /// <param name="tag">Имя объекта</param>
        public void CloseTag(System.Text.StringBuilder sb, string tag)
        {
            sb.AppendLine("</" + tag + ">");
        }
		        
		/// <summary>
        /// Возвращает закрывающий тэг объекта
        /// </summary>
        /// <param name="tag">Имя объекта</param>
        public string CloseTag(string tag)
        {
            return "</" + tag + ">";
        }

        /// <summary>
        /// Writes an already serialized string "as is" to the output.
        /// Must be called before Begin(); completes the current object.
        /// </summary>
        /// <param name="data"></param>
        public void WritePreSerialized(string data)
        {
            if (m_state.State != SerializationState.STATE.BeforeBegin)
            {
                throw new BosMonIllegalStateException("WriteSerialized() called not correctly");
            }

            m_stringBuilder.Append(data);
            this.m_state.State = SerializationState.STATE.AfterEnd;
        }

        public void Begin()
        {
            Begin(null);
        }

        /// <summary>
        /// Записать в поток открывающий тег сериализуемой структуры
        /// </summary>
        public void Begin(params BosMonXmlProperty[] properties)
        {
            if (m_state.State != SerializationState.STATE.BeforeBegin)
            {
                throw new BosMonIllegalStateException("Begin() called not correctly");
            }

            // With a null or empty tag no element is opened, and the object's children are written
            // directly into the parent.
            if (!String.IsNullOrEmpty(m_state.Tag))
            {
                this.m_stringBuilder.Append("<");
                this.m_stringBuilder.Append(m_state.Tag);
                this.CreateProperties(properties);
                m_tagClosed = false;
            }

            m_state.State = SerializationState.STATE.AfterBegin;
        }

        /// <summary>
        /// Записать в поток закрывающий тег сериализуемой структуры
        /// </summary>
        public void End()
        {
            if (m_state.State != SerializationState.STATE.AfterBegin && m_state.State != SerializationState.STATE.AfterWrite)
            {
                throw new BosMonIllegalStateException("End() called not correctly");
            }

            if (!String.IsNullOrEmpty(m_state.Tag))
            {
                // An open start tag at this point means no child was written, so the element is
                // self-closed, for example <result/>. This ignores the empty-element option.
                if (!m_tagClosed)
                {
                    this.m_stringBuilder.AppendLine("/>");
                }
                else
                {
                    this.m_stringBuilder.AppendLine("</" + m_state.Tag + ">");
                }
                this.m_tagClosed = true;
            }

            this.m_state.State = SerializationState.STATE.AfterEnd;
        }

        /// <summary>
        /// Сериализует int.
        /// Вызывать между Begin() и End()
        /// </summary>
        /// <param name="key">Тэг элемента</param>
        /// <param name="value">Значение элемента</param>
        public void Write(string key, int value)
        {
            Write(key, null, value);
        }

        /// <summary>
        /// Сериализует int.
        /// Вызывать между Begin() и End()
        /// </summary>
        /// <param name="key">Тэг элемента</param>
        /// <param name="value">Значение элемента</param>
        /// <param name="properties">Properties</param>
        public void Write(string key, IEnumerable<BosMonXmlProperty> properties, int value)
        {
            if (m_state.State != SerializationState.STATE.AfterBegin && m_state.State != SerializationState.STATE.AfterWrite)
            {
                throw new BosMonIllegalStateException("Write() called not correctly");
            }

            CloseTagIfNeeded();

            key = FormatKey(key);

            this.m_stringBuilder.Append("<" + key);
            this.CreateProperties(properties);
            this.m_stringBuilder.AppendLine(">" + value.ToString(CultureInfo.InvariantCulture) + "</" + key + ">");
            this.m_state.State = SerializationState.STATE.AfterWrite;
        }

        /// <summary>
        /// Сериализует long.
        /// Вызывать между Begin() и End()
        /// </summary>
        /// <param name="key">Тэг элемента</param>
        /// <param name="value">Значение элемента</param>
        public void Write(string key, long value)
        {
            Write(key, null, value);
        }

        /// <summary>
        /// Сериализует double.
        /// Вызывать между Begin() и End()
        /// </summary>
        /// <param name="key">Тэг элемента</param>
        /// <param name="value">Значение элемента</param>
        public void Write(string key, double value)
        {
            // "R" round-trip format with the invariant culture, so the value parses back to the
            // same double and always uses '.' as the decimal sign.
            Write(key, value.ToString("R", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Сериализует long.
        /// Вызывать между Begin() и End()
        /// </summary>
        /// <param name="key">Тэг элемента</param>
        /// <param name="properties">Properties</param>
        /// <param name="value">Значение элемента</param>
        public void Write(string key, IEnumerable<BosMonXmlProperty> properties, long value)
        {
            if (m_state.State != SerializationState.STATE.AfterBegin && m_state.State != SerializationState.STATE.AfterWrite)
            {
                throw new BosMonIllegalStateException("Write() called not correctly");
            }

            CloseTagIfNeeded();

            key = FormatKey(key);

            this.m_stringBuilder.Append("<" + key);
            this.CreateProperties(properties);
            this.m_stringBuilder.AppendLine(">" + value.ToString(CultureInfo.InvariantCulture) + "</" + key + ">");
            this.m_state.State = SerializationState.STATE.AfterWrite;
        }
        	
		/// <summary>
        /// Сериализует строку
        /// Вызывать между Begin() и End()
        /// </summary>
        /// <param name="key">Тэг элемента</param>
        /// <param name="value">Значение элемента</param>
        public void Write(string key, string value)
        {
            Write(key, null, value);
        }

        /// <summary>
        /// Сериализует строку
        /// Вызывать между Begin() и End()
        /// </summary>
        /// <param name="key">Тэг элемента</param>
        /// <param name="properties">Properties</param>
        /// <param name="value">Значение элемента</param>
        public void Write(string key, IEnumerable<BosMonXmlProperty> properties, string value)
        {
            if (m_state.State != SerializationState.STATE.AfterBegin && m_state.State != SerializationState.STATE.AfterWrite)
            {
                throw new BosMonIllegalStateException("Write() called not correctly");
            }

            CloseTagIfNeeded();

            // Returns only when the value is null or empty and the rule is OmitEmptyElements. Any
            // pending start tag has already been closed above.
            if (!((value != null && value.Length != 0) || this.m_emptyElementOptions != EMPTY_ELEMENT_OPTIONS.OmitEmptyElements))
            {
                return;
            }

            key = FormatKey(key);

            this.m_stringBuilder.Append("<" + key);
            this.CreateProperties(properties);
            // Under None, an empty value falls through and gives <key></key>. Null is written as
            // empty because EscapeForXml returns an empty string for it.
            if (value == null || value.Length == 0)
            {
                if (this.m_emptyElementOptions == EMPTY_ELEMENT_OPTIONS.ShortenEmptyElements)
                {
                    this.m_stringBuilder.AppendLine(" />");
                    this.m_state.State = SerializationState.STATE.AfterWrite;
                    return;
                }
            }
            this.m_stringBuilder.AppendLine(">" + EscapeForXml(value) + "</" + key + ">");

            this.m_state.State = SerializationState.STATE.AfterWrite;
        }

        /// <summary>
        /// Сериализует bool
        /// Вызывать между Begin() и End()
        /// </summary>
        /// <param name="key">Тэг элемента</param>
        /// <param name="value">Значение элемента</param>
        public void Write(string key, bool value)
        {
            Write(key, null, value);
        }

        /// <summary>
        /// Сериализует bool
        /// Вызывать между Begin() и End()
        /// </summary>
        /// <param name="key">Тэг элемента</param>
        /// <param name="value">Значение элемента</param>
        /// <param name="properties">Properties</param>
        public void Write(string key, IEnumerable<BosMonXmlProperty> properties, bool value)
        {
            if (m_state.State != SerializationState.STATE.AfterBegin && m_state.State != SerializationState.STATE.AfterWrite)
            {
                throw new BosMonIllegalStateException("Write() called not correctly");
            }

            CloseTagIfNeeded();

            key = FormatKey(key);

            this.m_stringBuilder.Append("<" + key);
            this.CreateProperties(properties);
            this.m_stringBuilder.AppendLine(">" + (value ? "true" : "false") + "</" + key + ">");
            this.m_state.State = SerializationState.STATE.AfterWrite;
        }

        public void Write(string key, IBosMonSerializable value, IBosMonSerializationAdditionalInfo additionalInfo)
        {
            if (m_state.State != SerializationState.STATE.AfterBegin && m_state.State != SerializationState.STATE.AfterWrite)
            {
                throw new BosMonIllegalStateException("Write() called not correctly");
            }

            CloseTagIfNeeded();

            if (!(value != null || this.m_emptyElementOptions != EMPTY_ELEMENT_OPTIONS.OmitEmptyElements))
            {
                return;
            }

            if (value == null)
            {
                Write(key, (string)null);
                return;
            }

            // Serialize replaces m_state with a fresh state for the child object. The parent's
            // state is put back afterwards, even when the child throws, so the parent's own End
            // still works.
            SerializationState tempState = m_state;
            try
            {
                this.Serialize(value, FormatKey(key), this.m_stringBuilder, additionalInfo);
            }
            finally
            {
                this.m_state = tempState;
            }

            this.m_state.State = SerializationState.STATE.AfterWrite;
        }

        public void Write(IBosMonSerializable value, IBosMonSerializationAdditionalInfo additionalInfo)
        {
            Write(value.GetSerializedObjectName(additionalInfo), value, additionalInfo);
        }

        /// <summary>
        /// Начать сериализацию объекта.
        /// </summary>
        /// <param name="data">Сериализуемый объект</param>
        public string Serialize(IBosMonSerializable data)
        {
            StringBuilder sb = new StringBuilder();
            Serialize(data, sb);
            return sb.ToString();
        }

        public string Serialize(IBosMonSerializable data, string tag, IBosMonSerializationAdditionalInfo additionalInfo)
        {
            StringBuilder sb = new StringBuilder();
            Serialize(data, tag, sb, additionalInfo);
            return sb.ToString();
        }

        public void Serialize(IBosMonSerializable data, StringBuilder sb)
        {
            Serialize(data, data.GetSerializedObjectName(null), sb, null);
        }

        public void Serialize(IBosMonSerializable data, string tag, StringBuilder sb, IBosMonSerializationAdditionalInfo additionalInfo)
        {
            m_stringBuilder = sb;
            m_state = new SerializationState { Object = data, Tag = tag, SbStartPosition = sb.Length };
            try
            {
                data.GetSerializedData(this, additionalInfo);
                // The object must either write nothing (BeforeBegin) or finish with End. Otherwise
                // its partial output is cut from the buffer before the exception is thrown.
                if (m_state.State != SerializationState.STATE.BeforeBegin && m_state.State != SerializationState.STATE.AfterEnd)
                {
                    m_stringBuilder.Length = m_state.SbStartPosition;
                    throw new BosMonIllegalStateException("Serialization procedure not traversed correctly");
                }
            }
            finally
            {
                // Runs on success and on failure. This sets the state of the object being
                // serialized; a nested caller puts back its own state right after.
                m_state.State = SerializationState.STATE.None;
            }
        }

        /// <summary>
        /// Сериализует массив int.
        /// Вызывать между Begin() и End()
        /// </summary>
        /// <param name="key">Тэг элемента</param>
        /// <param name="values">Значения элементов массива</param>
        public void Write(string key, IEnumerable<int> values)
        {
            Write(key, null, values);
        }

        /// <summary>
        /// Сериализует массив int.
        /// Вызывать между Begin() и End()
        /// </summary>
        /// <param name="key">Тэг элемента</param>
        /// <param name="values">Значения элементов массива</param>
        public void Write(string key, IEnumerable<BosMonXmlProperty> properties, IEnumerable<int> values)
        {
            // A null or empty sequence writes nothing, whatever the empty-element rule. Each item
            // becomes its own element with the same key.
            if (values != null)
            {
                foreach (var value in values)
                {
                    Write(key, properties, value);
                }
            }
        }

        /// <summary>
        /// Сериализует массив long.
        /// Вызывать между Begin() и End()
        /// </summary>
        /// <param name="key">Тэг элемента</param>
        /// <param name="values">Значения элементов массива</param>
        public void Write(string key, IEnumerable<long> values)
        {
            Write(key, null, values);
        }

        /// <summary>
        /// Сериализует массив long.
        /// Вызывать между Begin() и End()
        /// </summary>
        /// <param name="key">Тэг элемента</param>
        /// <param name="values">Значения элементов массива</param>
        public void Write(string key, IEnumerable<BosMonXmlProperty> properties, IEnumerable<long> values)
        {
            if (values != null)
            {
                foreach (var value in values)
                {
                    Write(key, properties, value);
                }
            }
        }

        /// <summary>
        /// Сериализует массив строк
        /// Вызывать между Begin() и End()
        /// </summary>
        /// <param name="key">Тэг элемента</param>
        /// <param name="values">Значения элементов массива</param>
        public void Write(string key, IEnumerable<string> values)
        {
            Write(key, null, values);
        }

        /// <summary>
        /// Сериализует массив строк
        /// Вызывать между Begin() и End()
        /// </summary>
        /// <param name="key">Тэг элемента</param>
        /// <param name="values">Значения элементов массива</param>
        /// <param name="properties">Properties</param>
        public void Write(string key, IEnumerable<BosMonXmlProperty> properties, IEnumerable<string> values)
        {
            if (values != null)
            {
                foreach (var value in values)
                {
                    Write(key, properties, value);
                }
            }
        }

        /// <summary>
        /// Сериализует массив bool
        /// Вызывать между Begin() и End()
        /// </summary>
        /// <param name="key">Тэг элемента</param>
        /// <param name="values">Значения элементов массива</param>
        public void Write(string key, IEnumerable<bool> values)
        {
            Write(key, null, values);
        }

        /// <summary>
        /// Сериализует массив bool
        /// Вызывать между Begin() и End()
        /// </summary>
        /// <param name="key">Тэг элемента</param>
        /// <param name="values">Значения элементов массива</param>
        /// <param name="properties">Properties</param>
        public void Write(string key, IEnumerable<BosMonXmlProperty> properties, IEnumerable<bool> values)
        {
            if (values != null)
            {
                foreach (var value in values)
                {
                    Write(key, properties, value);
                }
            }
        }

        /// <summary>
        /// Сериализует массив сериализируемых объектов
        /// </summary>
        /// <param name="key">Тэг элемента</param>
        /// <param name="values">Значения элементов массива</param>
        public void Write(string key, IEnumerable<IBosMonSerializable> values, IBosMonSerializationAdditionalInfo additionalInfo)
        {
            if (m_state.State != SerializationState.STATE.AfterBegin && m_state.State != SerializationState.STATE.AfterWrite)
            {
                throw new BosMonIllegalStateException("Write() called not correctly");
            }

            bool valueWasNull = true;
            CloseTagIfNeeded();

            if (!(values != null || this.m_emptyElementOptions != EMPTY_ELEMENT_OPTIONS.OmitEmptyElements))
            {
                return;
            }

            key = FormatKey(key);

            this.m_stringBuilder.Append("<");
            this.m_stringBuilder.Append(key);

            // The wrapper's ">" is written lazily before the first item, so an empty sequence can
            // still become <key /> or <key></key>.
            if (values != null)
            {
                foreach (IBosMonSerializable data in values)
                {
                    if (valueWasNull)
                    {
                        this.m_stringBuilder.AppendLine(">");
                        valueWasNull = false;
                    }

                    SerializationState tempState = m_state;
                    try
                    {
                        this.Serialize(data, data.GetSerializedObjectName(additionalInfo), this.m_stringBuilder, additionalInfo);
                    }
                    finally
                    {
                        this.m_state = tempState;
                    }
                }
            }

            // Null under None or ShortenEmptyElements, or an empty sequence, ends up here. Only
            // OmitEmptyElements with null was returned earlier.
            if (valueWasNull)
            {
                if (this.m_emptyElementOptions == EMPTY_ELEMENT_OPTIONS.ShortenEmptyElements)
                {
                    this.m_stringBuilder.AppendLine(" />");
                }
                else
                {
                    this.m_stringBuilder.Append("></");
                    this.m_stringBuilder.Append(key);
                    this.m_stringBuilder.AppendLine(">");
                }
            }
            else
            {
                this.m_stringBuilder.Append("</");
                this.m_stringBuilder.Append(key);
                this.m_stringBuilder.AppendLine(">");
            }

            this.m_state.State = SerializationState.STATE.AfterWrite;
        }

        public void WriteAsArray(string key, IEnumerable<IBosMonSerializable> values, IBosMonSerializationAdditionalInfo additionalInfo)
        {
            Write(key, values, additionalInfo);
        }

        /// <summary>
        /// Convert Invalid XML Values to Valid Characters Before Saving
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string EscapeForXml(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return string.Empty;
            }

            // The extra 16 leaves room for a few entity expansions before the builder has to grow.
            StringBuilder sb = new StringBuilder(s.Length + 16);

            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];

                switch (c)
                {
                    case '&':
                        sb.Append("&amp;");
                        continue;
                    case '<':
                        sb.Append("&lt;");
                        continue;
                    case '>':
                        sb.Append("&gt;");
                        continue;
                    case '"':
                        sb.Append("&quot;");
                        continue;
                    case '\'':
                        sb.Append("&apos;");
                        continue;
                }

                // Surrogate pair (non-BMP code point): pass through as a pair.
                if (char.IsHighSurrogate(c))
                {
                    if (i + 1 < s.Length && char.IsLowSurrogate(s[i + 1]))
                    {
                        sb.Append(c);
                        sb.Append(s[i + 1]);
                        i++;
                    }
                    // else: lone high surrogate — drop
                    continue;
                }

                // Unpaired low surrogate — drop
                if (char.IsLowSurrogate(c))
                    continue;

                // Remove control characters not allowed in XML 1.0 (keep \t \n \r)
                if (IsAllowedXmlChar(c))
                {
                    sb.Append(c);
                }
            }

            return sb.ToString();
        }

        private static bool IsAllowedXmlChar(char c)
        {
            // XML 1.0 allowed chars:
            // 0x09, 0x0A, 0x0D, 0x20-0xD7FF, 0xE000-0xFFFD
            return c == '\t' || c == '\n' || c == '\r' ||
                   (c >= 0x20 && c <= 0xD7FF) ||
                   (c >= 0xE000 && c <= 0xFFFD);
        }

        /// <summary>
        /// Always declares standalone="yes". The encoding text is copied in unchecked and must
        /// match how the caller actually encodes the bytes.
        /// </summary>
        public static void WriteXmlDeclaration(StringBuilder sb, string encoding)
        {
            sb.AppendLine("<?xml version=\"1.0\" encoding=\"" + encoding + "\" standalone=\"yes\"?>");
        }
		        
		public static string WriteXmlDeclaration(string encoding)
        {
            return "<?xml version=\"1.0\" encoding=\"" + encoding + "\" standalone=\"yes\"?>";
        }
		
    }
}

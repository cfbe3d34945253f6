using System;
using System.Diagnostics.CodeAnalysis;
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;

namespace BosMon.Data.Descriptions
{
    /// <summary>
    /// Base class for descriptions of FMS/POCSAG addresses.
    /// </summary>
    /// <typeparam name="T">Own implementing type of description</typeparam>
    public abstract class Description<T> : IDescription
        where T : Description<T>
    {
        private String m_address;
        private String m_longDescr;
        private String m_shortDescr;

        /// <summary>
        /// Initialize description with given values. 
        /// Address and (if supplied,) long and short descriptions are required. 
        /// Proper formatting and unit tests are in the responsibility of the calling source!
        /// </summary>
        /// <param name="address">FMS/POCSAG address</param>
        /// <param name="shortDesc">short description, null results in an empty string</param>
        /// <param name="longDescr">long description, null results in an empty string</param>
        public Description(String address, String shortDesc, String longDescr)
        {
            // Bei allen Änderungen der Klasse bitte die Unit Tests ausführen!

            ValidateAddress(address);
            // The address is stored exactly as given, without trimming; ValidateAddress runs
            // first, so an invalid address throws before any field is set.
            m_address = address;
            // Short and long texts are never null after construction; IsEmpty, InternalClear and
            // serialization read Length without a null check.
            m_shortDescr = GenNonNullTrimmedString(shortDesc);
            m_longDescr = GenNonNullTrimmedString(longDescr);
        }

        /// <summary>
        /// Generates a trimmed string representation of string s.
        /// </summary>
        /// <param name="s">string</param>
        /// <returns>trimmed string representation of s</returns>
        public static String GenNonNullTrimmedString(String s)
        {
            // Null becomes an empty string and whitespace is stripped, so "  " and null both end
            // up as "".
            return (s == null ? "" : s.Trim());
        }

        /// <summary>
        /// Generates a string representation of string s if it is not null.
        /// </summary>
        /// <param name="s">string</param>
        /// <returns>string representation of s</returns>
        public static String GenNonNullString(String s)
        {
            // Unlike GenNonNullTrimmedString this keeps surrounding whitespace.
            return (s == null ? "" : s);
        }

        /// <summary>
        /// Validates the given address.
        /// </summary>
        /// <param name="address">an FMS/POCSAG address</param>
        protected abstract void ValidateAddress(String address);

        #region IDescription Members

        /// <summary>
        /// Event fires if an item of the description changes.
        /// </summary>
        public event EventHandler<DescriptionItemModifiedEventArgs> ItemModified;

        /// <summary>
        /// Raised together with ItemModified, for subscribers that take plain EventArgs.
        /// </summary>
        public event EventHandler<EventArgs> OnModified;

        /// <summary>
        /// See IDescription.ItemModified.
        /// </summary>
        protected void OnItemModified()
        {
            // Fires synchronously on the thread that changed the value; with no subscribers
            // nothing happens.
            if (ItemModified != null)
                ItemModified(this, new DescriptionItemModifiedEventArgs(this));
            OnModified?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// FMS/POCSAG address corresponding to the description.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1044:PropertiesShouldNotBeWriteOnly")]
        public virtual String Address
        {
            get
            {
                return m_address;
            }
        }

        /// <summary>
        /// See IDescription.LongDescription
        /// </summary>
        public virtual String LongDescription
        {
            get
            {
                return m_longDescr;
            }
            set
            {
                // Startende/ endende Leerzeichen entfernen

                String newLongDescr = GenNonNullTrimmedString(value);
                // Comparison is on the trimmed value, so setting " x " when "x" is stored raises
                // no event.
                if (newLongDescr != m_longDescr)
                {
                    m_longDescr = newLongDescr;
                    OnItemModified();
                }
            }
        }

        /// <summary>
        /// See IDescription.ShortDescription
        /// </summary>
        public virtual String ShortDescription
        {
            get
            {
                return m_shortDescr;
            }
            set
            {
                // Startende/ endende Leerzeichen entfernen
                String newShortDescr = GenNonNullTrimmedString(value);
                
                // Same rule as LongDescription: only a real change after trimming raises
                // ItemModified.
                if (m_shortDescr != newShortDescr)
                {
                    m_shortDescr = newShortDescr;
                    OnItemModified();
                }
            }
        }

        /// <summary>
        /// See IDescription.Location; a description without a location has none.
        /// </summary>
        public String Location
        {
            get { return ""; }
        }

        /// <summary>
        /// See IDescription.GetFormattedAddress.
        /// </summary>
        public virtual String GetFormattedAddress()
        {
            return m_address;
        }

        /// <summary>
        /// See IDescription.IsEmpty.
        /// </summary>
        public virtual bool IsEmpty()
        {
            // A description with only an address counts as empty; subclasses may add fields to
            // this test.
            return (m_longDescr.Length == 0) && (m_shortDescr.Length == 0);
        }

        /// <summary>
        /// See IDescription.Clear.
        /// </summary>
        public void Clear()
        {
            // Clear raises at most one event, and none when there was nothing to clear.
            if (IsEmpty() == false)
            {
                InternalClear();
                OnItemModified();
            }
        }

        /// <summary>
        /// Clears all string members.
        /// </summary>
        protected virtual bool InternalClear()
        {
            bool isModified = false;

            if (m_longDescr.Length > 0)
            {
                m_longDescr = "";
                isModified = true;
            }

            if (m_shortDescr.Length > 0)
            {
                m_shortDescr = "";
                isModified = true;
            }

            return isModified;
        }

        /// <summary>
        /// See IDescription.ReplaceBy.
        /// </summary>
        public bool ReplaceBy(IDescription description)
        {
            // The cast throws InvalidCastException when the argument is a different description
            // type; null passes the cast and is rejected in InternalReplaceBy.
            bool isModified = InternalReplaceBy((T)description);
            // One event for the whole replace, even when both texts changed.
            if (true == isModified)
                OnItemModified();

            return isModified;
        }

        /// <summary>
        /// Replaces this description by given one. The original address is not modified.
        /// </summary>
        /// <param name="description">Replaces this description by given one. The original address is not modified.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        protected virtual bool InternalReplaceBy(T description)
        {
            const bool CHANGED = true;
            bool isModified = false;

            if (null == description)
            {
                throw new BosMonArgumentNullException("description");
            }

            // Descriptions are keyed by address, so replacing may only change the texts, never the
            // address.
            if (m_address != description.m_address)
            {
                throw new BosMonArgumentException("Adress change not allowed");
            }

            if (m_longDescr != description.m_longDescr)
            {
                m_longDescr = description.m_longDescr;
                isModified |= CHANGED;
            }

            if (m_shortDescr != description.m_shortDescr)
            {
                m_shortDescr = description.m_shortDescr;
                isModified |= CHANGED;
            }

            return isModified;
        }

        #endregion

        #region ITelegramExtension Members

        /// <summary>
        /// Descriptions are not stored in the received/transmitted telegram storage.
        /// </summary>
        public bool StoreInStorage
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Always returns the string "Description".
        /// </summary>
        public string ExtensionName
        {
            get { return "Description"; }
        }

        #endregion

        #region IBosMonSerializable Members

        /// <summary>
        /// Gets the name of the object for the XML stream.
        /// </summary>
        /// <param name="additionalInfo">SerializationAdditionalInfo</param>
        /// <returns>Returns the name of the object for the XML stream.</returns>
        public virtual string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
        {
            return "description";
        }

        #endregion

        /// <summary>
        /// See object.ToString.
        /// </summary>
        public override string ToString()
        {
            // Comma-joined, so a comma inside a description makes this string ambiguous to split.
            return m_address + "," + m_shortDescr + "," + m_longDescr;
        }

        #region IBosMonSerializable Members

        /// <summary>
        /// Converts the item data for the XML stream.
        /// </summary>
        /// <param name="writer">BosMonSerializationWriter</param>
        /// <param name="additionalInfo">SerializationAdditionalInfo</param>
        public virtual void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
        {
            // Begin/End bracket the fields so overrides of InternalSerializeData add fields inside
            // the same element.
            writer.Begin();
            InternalSerializeData(writer, additionalInfo);
            writer.End();
        }

        /// <summary>
        /// Internal conversion of the item data for the XML stream.
        /// </summary>
        /// <param name="writer">BosMonSerializationWriter</param>
        /// <param name="additionalInfo">SerializationAdditionalInfo</param>
        protected virtual void InternalSerializeData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
        {
            writer.Write("address", m_address);
            // Empty texts are left out of the stream; a reader must treat a missing "short" or
            // "long" as empty.
            if (m_shortDescr.Length > 0)
            {
                writer.Write("short", m_shortDescr);
            }

            if (m_longDescr.Length > 0)
            {
                writer.Write("long", m_longDescr);
            }
        }

        #endregion
    }
}

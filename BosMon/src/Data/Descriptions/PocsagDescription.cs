/*
 * Combines a POCSAG address description and a function description into one
 * IDescriptionWithLocation; either part may be null. Text properties and IsEmpty read only the
 * address part, returning "" or true when it is missing. The setters, Address,
 * GetFormattedAddress, Clear and ReplaceBy all throw BosMonInternalException. Subscriptions to
 * ItemModified are forwarded to both parts, and serialization writes each non-empty part as a
 * nested object. A nested ShortDescriptionExtension, created once per instance, exposes only the
 * address description as a separate telegram extension.
 */
using System;
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;

namespace BosMon.Data.Descriptions
{
    /// <summary>
    /// Joins pocsag address and function descriptions together to one description item.
    /// </summary>
    public sealed class PocsagDescription : IDescriptionWithLocation
    {
        /// <summary>
        /// Both parts are assigned only in the constructor, which keeps the add and remove
        /// accessors of ItemModified working on the same objects.
        /// </summary>
        private PocsagAddressDescription m_addressDescription;
        private PocsagFunctionDescription m_functionDescription;

        /// <summary>
        /// Telegram extension of this description. This property is used for collecting 
        /// telegram extensions with <see cref="BosMon.Data.Telegrams.CollectABtelegramExtensionsBehavior"/> 
        /// in the <see cref="BosMon.Presenter.Telegram.TelegramPresenter"/>.
        /// </summary>
        public readonly ITelegramExtension ExtensionShortDescription;

        /// <summary>
        /// Creates a new pocsag description.
        /// </summary>
        /// <param name="addressDescription">Address description.</param>
        /// <param name="functionDescription">Function description.</param>
        public PocsagDescription(PocsagAddressDescription addressDescription,
            PocsagFunctionDescription functionDescription)
        {
            // There is no null check: a null part is accepted, and every member below treats it as
            // absent.
            m_addressDescription = addressDescription;
            m_functionDescription = functionDescription;

            // The extension keeps a reference back to this instance and reads AddressDescription
            // each time it serializes, not at construction.
            ExtensionShortDescription = new PocsagDescription.ShortDescriptionExtension(this);
        }

        /// <summary>
        /// See IDescriptionWithLocation.ItemModified.
        /// </summary>
        public event EventHandler<DescriptionItemModifiedEventArgs> ItemModified
        {
            // The handler goes straight onto each non-null part, so it is invoked by whichever
            // part changed. The composite keeps no handler list of its own and never raises the
            // event itself.
            add
            {
                if (m_addressDescription != null)
                    m_addressDescription.ItemModified += value;
                if (m_functionDescription != null)
                    m_functionDescription.ItemModified += value;
            }
            // Mirrors add, so a handler must be removed through this accessor to detach it from
            // both parts.
            remove
            {
                if (m_addressDescription != null)
                    m_addressDescription.ItemModified -= value;
                if (m_functionDescription != null)
                    m_functionDescription.ItemModified -= value;
            }
        }

        /// <summary>
        /// Address description.
        /// </summary>
        public PocsagAddressDescription AddressDescription
        {
            get { return m_addressDescription; }
        }

        /// <summary>
        /// Function description.
        /// </summary>
        public PocsagFunctionDescription FunctionDescription
        {
            get { return m_functionDescription; }
        }

        /// <summary>
        /// See IDescriptionWithLocation.GetFormattedAddress.
        /// </summary>
        public string GetFormattedAddress()
        {
            throw new BosMonInternalException("The method or operation is not implemented.");
        }

        #region IDescriptionWithLocation Members

        /// <summary>
        /// See IDescriptionWithLocation.Address.
        /// </summary>
        public string Address
        {
            get { throw new BosMonInternalException("The method or operation is not implemented."); }
        }

        /// <summary>
        /// See IDescriptionWithLocation.LongDescription.
        /// </summary>
        public string LongDescription
        {
            get
            {
                // Only the address part supplies text; the function part's descriptions are never
                // exposed through this property.
                if (m_addressDescription != null)
                    return m_addressDescription.LongDescription;
                else
                    return "";
            }
            set
            {
                throw new BosMonInternalException("The method or operation is not implemented.");
            }
        }

        /// <summary>
        /// See IDescriptionWithLocation.ShortDescription.
        /// </summary>
        public string ShortDescription
        {
            get
            {
                if (m_addressDescription != null)
                    return m_addressDescription.ShortDescription;
                else
                    return "";
            }
            set
            {
                throw new BosMonInternalException("The method or operation is not implemented.");
            }
        }

        /// <summary>
        /// See IDescriptionWithLocation.Location.
        /// </summary>
        public string Location
        {
            get
            {
                if (m_addressDescription != null)
                    return m_addressDescription.Location;
                else
                    return "";
            }
            set
            {
                throw new BosMonInternalException("The method or operation is not implemented.");
            }
        }

        /// <summary>
        /// See IDescriptionWithLocation.Clear.
        /// </summary>
        public void Clear()
        {
            throw new BosMonInternalException("The method or operation is not implemented.");
        }

        /// <summary>
        /// See IDescriptionWithLocation.IsEmpty.
        /// </summary>
        public bool IsEmpty()
        {
            // The function part is ignored, so a composite whose function description has text
            // counts as empty when the address description is null or empty.
            if (m_addressDescription == null)
                return true;                

            return m_addressDescription.IsEmpty();
        }

        /// <summary>
        /// See IDescriptionWithLocation.ReplaceBy.
        /// </summary>
        public bool ReplaceBy(IDescription description)
        {
            throw new BosMonInternalException("The method or operation is not implemented.");
        }

        #endregion

        #region IBosMonSerializable Members

        /// <summary>
        /// See IBosMonSerializable.GetSerializedData.
        /// </summary>
        public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
        {
            writer.Begin();

            // Each part is written under its own serialized object name inside this object's
            // Begin/End block. A null or empty part is simply omitted, so when both are empty an
            // empty block is written.
            if (m_addressDescription != null && !m_addressDescription.IsEmpty())
                writer.Write(m_addressDescription.GetSerializedObjectName(additionalInfo), m_addressDescription, additionalInfo);

            if (m_functionDescription != null && !m_functionDescription.IsEmpty())
                writer.Write(m_functionDescription.GetSerializedObjectName(additionalInfo), m_functionDescription, additionalInfo);

            writer.End();
        }

        /// <summary>
        /// See IBosMonSerializable.GetSerializedObjectName. 
        /// </summary>
        /// <param name="additionalInfo">Additional info.</param>
        /// <returns></returns>
        public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
        {
            // Returned regardless of additionalInfo, so the numeric name form is never used for
            // the composite.
            return "description";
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

        /// <summary>
        /// Short description extension class which wraps the requirement of the telegram and 
        /// description architecture.
        /// </summary>
        private class ShortDescriptionExtension : ITelegramExtension, IBosMonSerializable
        {
            /// <summary>
            /// Parent whose AddressDescription is looked up on every serialization.
            /// </summary>
            private PocsagDescription m_parent;

            /// <summary>
            /// Constructor of the class.
            /// </summary>
            /// <param name="parent"></param>
            public ShortDescriptionExtension(PocsagDescription parent)
            {
                m_parent = parent;
            }

            #region ITelegramExtension Members

            /// <summary>
            /// See ITelegramExtension.ExtensionName.
            /// </summary>
            public string ExtensionName
            {
                // Differs from the parent's ExtensionName, so the address-only extension and the
                // full description carry different names.
                get { return "ShortDescription"; }
            }

            /// <summary>
            /// See ITelegramExtension.StoreInStorage.
            /// </summary>
            public bool StoreInStorage
            {
                get { return false; }
            }

            /// <summary>
            /// See ITelegramExtension.GetSerializedData.
            /// </summary>
            public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
            {
                // Delegates to the address description's own serialization, so the function
                // description never appears in this extension's output.
                if (m_parent.AddressDescription != null && !m_parent.AddressDescription.IsEmpty())
                    m_parent.AddressDescription.GetSerializedData(writer, additionalInfo);
                else
                {
                    // With no usable address description, an empty Begin/End pair is written
                    // instead, so a block is still emitted.
                    writer.Begin();
                    writer.End();
                }
            }

            #endregion

            #region IBosMonSerializable Members

            /// <summary>
            /// See IBosMonSerializable.GetSerializedObjectName.
            /// </summary>
            public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
            {
                // Same object name as the parent description, even though the extension names
                // differ.
                return "description";
            }

            #endregion
        }
    }
}

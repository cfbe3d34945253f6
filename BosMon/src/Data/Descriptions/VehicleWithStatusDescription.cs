/*
 * Presents a vehicle and its status as one read-only description and telegram extension, built
 * either from concrete VehicleDescription and StatusDescription objects or from proxies whose
 * Parent points to them. The constructor used fixes which field of each pair is set; getters
 * prefer the concrete object and otherwise fall back to the proxy or its Parent, which can be
 * null. ItemModified subscriptions are forwarded to the vehicle side and the status side, so a
 * listener hears about changes to either. Writable interface members throw, and serialization
 * writes the non-empty vehicle and status parts inside one Begin/End block.
 */
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using System;

namespace BosMon.Data.Descriptions
{
    /// <summary>
    /// Klasse die eine Vehicle und Status Description in einem Objekt kapselt, welche aber auseinanderstehen können. 
    /// Dies wird verwendet, um die Description aus der Datenbank zu laden.
    /// </summary>
    public class VehicleWithStatusDescription : IDescriptionWithLocation, ITelegramExtension
    {
        public event EventHandler<DescriptionItemModifiedEventArgs> ItemModified
        {
            // The handler is attached to the wrapped objects, not stored here; since the fields
            // are readonly, add and remove always pick the same targets.
            add {
                if (m_vehicleDescription != null)
                    m_vehicleDescription.ItemModified += value;
                else if (m_vehicleProxyDescription != null)
                    m_vehicleProxyDescription.ItemModified += value;

                if (m_statusDescription != null)
                    m_statusDescription.ItemModified += value;
                else if (m_statusProxyDescription != null)
                    m_statusProxyDescription.ItemModified += value;


            }
            remove
            {
                if (m_vehicleDescription != null)
                    m_vehicleDescription.ItemModified -= value;
                else if (m_vehicleProxyDescription != null)
                    m_vehicleProxyDescription.ItemModified -= value;

                if (m_statusDescription != null)
                    m_statusDescription.ItemModified -= value;
                else if (m_statusProxyDescription != null)
                    m_statusProxyDescription.ItemModified -= value;
            }
        }

        /// <summary>
        /// Proxy form: address and texts come from the vehicle proxy itself, while
        /// VehicleDescription and StatusDescription are read from each proxy's Parent at call time.
        /// </summary>
        public VehicleWithStatusDescription(IDescriptionWithParent<VehicleDescription> vehicleDescription, DescriptionProxy<StatusDescription> statusDescription)
        {
            m_vehicleProxyDescription = vehicleDescription ?? throw new BosMonArgumentNullException("vehicleDescription");
            m_statusProxyDescription = statusDescription ?? throw new BosMonArgumentNullException("statusDescription");
            // Holds a reference back to this wrapper and reads its current values each time it
            // serializes.
            ExtensionShortDescription = new ShortDescriptionExtension(this);
        }

        /// <summary>
        /// Concrete form: both proxy fields stay null, so IssiDescription returns null.
        /// </summary>
        public VehicleWithStatusDescription(VehicleDescription vehicleDescription, StatusDescription statusDescription)
        {
            m_vehicleDescription = vehicleDescription ?? throw new BosMonArgumentNullException("vehicleDescription");
            m_statusDescription = statusDescription ?? throw new BosMonArgumentNullException("statusDescription");
            ExtensionShortDescription = new ShortDescriptionExtension(this);
        }

        private readonly IDescriptionWithParent<VehicleDescription> m_vehicleProxyDescription;
        private readonly VehicleDescription m_vehicleDescription;
        public readonly ITelegramExtension ExtensionShortDescription;

        public TetraIssiDescription IssiDescription
        {
            // Non-null only when constructed from a vehicle proxy that is a TetraIssiDescription.
            get { return m_vehicleProxyDescription as TetraIssiDescription; }
        }

        public VehicleDescription VehicleDescription
        {
            get {
                if (m_vehicleDescription != null)
                    return m_vehicleDescription;
                // Null when the proxy currently has no parent vehicle; callers must check.
                return m_vehicleProxyDescription.Parent;
            }
            set { /** Set Method implmented for serialization **/ }
        }


        /// <summary>
        /// Gibt die zugeordneten Status zurück.
        /// </summary>
        private readonly DescriptionProxy<StatusDescription> m_statusProxyDescription;
        private readonly StatusDescription m_statusDescription;
        public StatusDescription StatusDescription
        {
            get {
                if (m_statusDescription != null)
                    return m_statusDescription;
                // Null when the status proxy currently has no parent; callers must check.
                return m_statusProxyDescription.Parent;
            }
            set { /** Set Method implmented for serialization **/ }
        }

        /// <summary>
        /// These FMS descriptions are held only by this wrapper: they are not taken from the
        /// vehicle or status and neither serializer writes them.
        /// </summary>
        private FmsBosDescription m_fmsBosDescription;
        private FmsLkzDescription m_fmsLkzDescription;
        private FmsOkzDescription m_fmsOkzDescription;
        /// <summary>
        /// FMS Richtung 
        /// </summary>
        private FmsDirectionDescription m_fmsDirectionDescription;

        #region IDescription

        public FmsDirectionDescription FmsDirectionDescription
        {
            get {
                return m_fmsDirectionDescription;
            }
            set {
                DescriptionItemModifiedEventArgs args = new DescriptionItemModifiedEventArgs(m_fmsDirectionDescription, value);
                m_fmsDirectionDescription = value;
            }
        }

        public FmsBosDescription FmsBosDescription
        {
            get {
                return m_fmsBosDescription;
            }
            set {
                DescriptionItemModifiedEventArgs args = new DescriptionItemModifiedEventArgs(m_fmsBosDescription, value);
                m_fmsBosDescription = value;
            }
        }

        public FmsLkzDescription FmsLkzDescription
        {
            get {
                return m_fmsLkzDescription;
            }
            set {
                DescriptionItemModifiedEventArgs args = new DescriptionItemModifiedEventArgs(m_fmsLkzDescription, value);
                m_fmsLkzDescription = value;
            }
        }


        public FmsOkzDescription FmsOkzDescription
        {
            get {
                return m_fmsOkzDescription;
            }
            set {
                DescriptionItemModifiedEventArgs args = new DescriptionItemModifiedEventArgs(m_fmsOkzDescription, value);
                m_fmsOkzDescription = value;
            }
        }

        /// <summary>
        /// Gibt die Adresse zurück.
        /// </summary>
        public string Address
        {
            get {
                if (m_vehicleDescription != null)
                    return m_vehicleDescription.Address;
                // Read from the proxy itself rather than its Parent, so an address is available
                // even without a parent vehicle.
                return m_vehicleProxyDescription.Address;
            }
            // Each text setter throws, so the wrapper cannot drift from the objects it reads from.
            set { throw new BosMonArgumentException("Write not allowed"); }
        }


        /// <summary>
        /// Gibt die Standortbeschreibung zurück
        /// Standard: Keine
        /// Wert ist immer gefüllt.
        /// </summary>
        public string Location
        {
            get {
                if (m_vehicleDescription != null)
                    return m_vehicleDescription.Location;
                // The proxy is cast to IDescriptionWithLocation to reach Location.
                return ((IDescriptionWithLocation)m_vehicleProxyDescription).Location;
            }
            set { throw new BosMonArgumentException("Write not allowed"); }
        }


        /// <summary>
        /// Gibt die erweiterte Beschreibung zurück.
        /// Standard: Keine
        /// </summary>
        public string LongDescription
        {
            get {
                if (m_vehicleDescription != null)
                    return m_vehicleDescription.LongDescription;
                return m_vehicleProxyDescription.LongDescription;
            }
            set { throw new BosMonArgumentException("Write not allowed"); }
        }

        /// <summary>
        /// Gibt die Kurzbeschreibung zurück
        /// Standard: Keine
        /// </summary>
        public string ShortDescription
        {
            get {
                if (m_vehicleDescription != null)
                    return m_vehicleDescription.ShortDescription;
                return m_vehicleProxyDescription.ShortDescription;
            }
            set { throw new BosMonArgumentException("Write not allowed"); }
        }

        public void Clear()
        {
            throw new NotSupportedException("VehicleWithStatusDescription is a read-only view and cannot be cleared.");
        }

        public string GetFormattedAddress()
        {
            return Address;
        }

        /// <summary>
        /// Name under which this wrapper is attached to telegrams; StoreInStorage returns false.
        /// </summary>
        public string ExtensionName => "Description";

        public bool StoreInStorage => false;

        public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
        {
            writer.Begin();
            // Proxy parents can be null; null or empty parts are skipped, so the block can end up
            // with no entries between Begin and End.
            var vehicleDescription = m_vehicleDescription ?? m_vehicleProxyDescription.Parent;
            var statusDescription = m_statusDescription ?? m_statusProxyDescription.Parent;
            if (vehicleDescription != null && !vehicleDescription.IsEmpty())
                writer.Write("", vehicleDescription, additionalInfo);
            if (statusDescription != null && !statusDescription.IsEmpty())
                writer.Write(statusDescription.GetSerializedObjectName(additionalInfo), statusDescription, additionalInfo);
            writer.End();
        }

        public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
        {
            return "description";
        }

        public bool IsEmpty()
        {
            // Only the vehicle side decides emptiness: a missing or empty vehicle gives true even
            // when a non-empty status is present.
            var vehicleDescription = m_vehicleDescription ?? m_vehicleProxyDescription.Parent;
            return vehicleDescription == null || vehicleDescription.IsEmpty();
        }

        /// <summary>
        /// Nicht erlaubt und nicht unterstützt, da dies ein schreibgeschützter Typ ist
        /// </summary>
        public bool ReplaceBy(IDescription description)
        {
            throw new NotSupportedException("VehicleWithStatusDescription is a read-only view and cannot be replaced.");
        }
        #endregion

        /// <summary>
        /// Extension für die Kurzbeschreibung, welche Einzelaktualisierungen über den Telegrammserver an die Clients bereitstellt.
        /// </summary>
        private class ShortDescriptionExtension : ITelegramExtension
        {
            /// <summary>
            /// Set once in the constructor; values are looked up through the parent's properties at
            /// serialization time, so they follow later changes of the proxies' parents.
            /// </summary>
            private VehicleWithStatusDescription m_parent;

            public ShortDescriptionExtension(VehicleWithStatusDescription parent)
            {
                m_parent = parent;
            }

            public string ExtensionName => "ShortDescription";

            public bool StoreInStorage => false;

            public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
            {
                writer.Begin();
                // Uses the same concrete-or-proxy-parent resolution as the outer
                // GetSerializedData.
                var vehicleDescription = m_parent.VehicleDescription;
                var statusDescription = m_parent.StatusDescription;
                if (vehicleDescription != null && !vehicleDescription.IsEmpty())
                    writer.Write(vehicleDescription.GetSerializedObjectName(additionalInfo), vehicleDescription, additionalInfo);
                if (statusDescription != null && !statusDescription.IsEmpty())
                    writer.Write(statusDescription.GetSerializedObjectName(additionalInfo), statusDescription, additionalInfo);
                writer.End();
            }

            public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
            {
                // Same object name as the outer wrapper; the two extensions differ by
                // ExtensionName and by how the vehicle entry is named.
                return "description";
            }
        }

    }
}

/*
 * Adds a trimmed, never-null location to Description<T>, which takes part in its change detection,
 * clearing, replacing, serializing and emptiness checks. Each override combines the base result
 * with its own location step, so the caller reports a change anywhere once.
 */
using BosMon.Data.Serialization;
using System;

namespace BosMon.Data.Descriptions
{
    public abstract class DescriptionWithLocation<T> : Description<T>, IDescriptionWithLocation where T : DescriptionWithLocation<T>
    {
        String m_location;
        public DescriptionWithLocation(String address, String location, String shortDescr, String longDescr)
            : base(address, shortDescr, longDescr)
        {
            m_location = GenNonNullTrimmedString(location);
        }

        /// <summary>
        /// Hides the base Location. The value is trimmed before the comparison, so setting " A "
        /// over "A" raises no event.
        /// </summary>
        public new virtual String Location
        {
            get { return m_location; }
            set
            {
                var newValue = GenNonNullTrimmedString(value);
                if (m_location != newValue)
                {
                    m_location = newValue;
                    OnItemModified();
                }
            }
        }

        public override bool IsEmpty()
        {
            return m_location.Length == 0 && base.IsEmpty();
        }

        /// <summary>
        /// Returns true if the base cleared anything or the location was non-empty.
        /// </summary>
        protected override bool InternalClear()
        {
            const bool changed = true;
            bool mod = base.InternalClear();
            if (m_location.Length > 0)
            {
                m_location = "";
                mod |= changed;
            }
            return mod;
        }

        /// <summary>
        /// Copies the location of another T and reports a change only when the location differs.
        /// </summary>
        protected override bool InternalReplaceBy(T description)
        {
            const bool changed = true;  // as readability tag
            var mod = base.InternalReplaceBy(description);
            if (m_location != description.m_location)
            {
                m_location = description.m_location;
                mod |= changed;
            }
            return mod;
        }

        protected override void InternalSerializeData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
        {
            base.InternalSerializeData(writer, additionalInfo);
            // An empty location is left out of the serialized data.
            if (m_location.Length > 0)
                writer.Write("location", m_location);
        }

        public override string ToString()
        {
            // Example: address 12, location Hall, short S and long L give "12,Hall,S,L".
            return Address + "," + m_location + "," + ShortDescription + "," + LongDescription;
        }
    }
}

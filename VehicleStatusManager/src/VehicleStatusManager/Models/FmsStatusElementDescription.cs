/*
 * Bundles four description objects (BOS, LKZ, OKZ and FZG) for one status element and merges their
 * change notifications into a single OnModified event. Each property setter moves the ItemModified
 * subscription from the old description to the new one, so only the currently assigned objects
 * report changes here. The text properties LongDescription, ShortDescription and Location are read
 * from the FZG description and its parent, and fall back to an empty string when those are
 * missing.
 */
using BosMon.Data.Descriptions;
using System;

namespace VehicleStatusManager.Models
{
    public sealed class FmsStatusElementDescription
    {
        /// <summary>
        /// Assigning through the properties rather than the fields makes the constructor subscribe
        /// to each non-null description; any argument may be null.
        /// </summary>
        public FmsStatusElementDescription(FmsBosDescription bosDescription, FmsLkzDescription lkzDescription, FmsOkzDescription okzDescrption, FmsFzgDescription fzgDescription)
        {
            BosDescription = bosDescription;
            LkzDescription = lkzDescription;
            OkzDescription = okzDescrption;
            FzgDescription = fzgDescription;
        }

        /// <summary>
        /// Starts as an empty anonymous handler, so the add and remove accessors have an object to
        /// lock on before the first subscriber arrives.
        /// </summary>
        event EventHandler<EventArgs> iVehicleDescriptionModifiedEventHandlerCache = delegate { };

        FmsFzgDescription fmsFzgDescription;
        FmsOkzDescription fmsOkzDescription;
        FmsLkzDescription fmsLkzDescription;
        FmsBosDescription fmsBosDescription;

        public FmsBosDescription BosDescription
        {
            get
            {
                return fmsBosDescription;
            }
            set
            {
                // Unsubscribing the old value first stops a replaced description from still
                // raising OnModified here; reassigning the same instance removes and re-adds the
                // handler, leaving exactly one subscription.
                if (fmsBosDescription != null)
                    fmsBosDescription.ItemModified -= FmsStatusDescription_ItemModified;

                if (value != null)
                    value.ItemModified += FmsStatusDescription_ItemModified;

                fmsBosDescription = value;
            }
        }

        public FmsFzgDescription FzgDescription
        {
            get
            {
                return fmsFzgDescription;
            }
            set
            {
                if (fmsFzgDescription != null)
                    fmsFzgDescription.ItemModified -= FmsStatusDescription_ItemModified;

                if (value != null)
                    value.ItemModified += FmsStatusDescription_ItemModified;

                fmsFzgDescription = value;
            }
        }

        public FmsLkzDescription LkzDescription
        {
            get
            {
                return fmsLkzDescription;
            }
            set
            {
                if (fmsLkzDescription != null)
                    fmsLkzDescription.ItemModified -= FmsStatusDescription_ItemModified;

                if (value != null)
                    value.ItemModified += FmsStatusDescription_ItemModified;

                fmsLkzDescription = value;
            }
        }

        public FmsOkzDescription OkzDescription
        {
            get
            {
                return fmsOkzDescription;
            }
            set
            {
                if (fmsOkzDescription != null)
                    fmsOkzDescription.ItemModified -= FmsStatusDescription_ItemModified;

                if (value != null)
                    value.ItemModified += FmsStatusDescription_ItemModified;

                fmsOkzDescription = value;
            }
        }

        /// <summary>
        /// Derived from the FZG description only; the setter stores nothing, so reads always
        /// reflect the current FzgDescription.
        /// </summary>
        public string LongDescription
        {
            get
            {
                if (fmsFzgDescription != null)
                    return fmsFzgDescription.LongDescription;
                else
                    return string.Empty;
            }
            set
            { }
        }

        public string ShortDescription
        {
            get
            {
                if (fmsFzgDescription != null)
                    return fmsFzgDescription.ShortDescription;
                else
                    return string.Empty;
            }
            set
            { }
        }

        public string Location
        {
            get
            {
                // Both the FZG description and its parent are needed; if either is null the result
                // is an empty string.
                if (fmsFzgDescription != null && fmsFzgDescription.Parent != null)
                    return fmsFzgDescription.Parent.Location;
                else
                    return string.Empty;
            }
            set
            { }
        }

        public event EventHandler<EventArgs> OnModified
        {
            add
            {
                lock (iVehicleDescriptionModifiedEventHandlerCache)
                    iVehicleDescriptionModifiedEventHandlerCache += value;
            }
            remove
            {
                lock (iVehicleDescriptionModifiedEventHandlerCache)
                    iVehicleDescriptionModifiedEventHandlerCache -= value;
            }
        }

        /// <summary>
        /// Forwards the original sender, which is the description that changed rather than this
        /// object, together with its DescriptionItemModifiedEventArgs.
        /// </summary>
        void FmsStatusDescription_ItemModified(object sender, DescriptionItemModifiedEventArgs e)
        {
            iVehicleDescriptionModifiedEventHandlerCache?.Invoke(sender, e);
        }
    }
}

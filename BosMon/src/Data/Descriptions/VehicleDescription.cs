/*
 * Holds the editable data of one vehicle: an address of 1 to 32 characters, site, type, external
 * id, icon, a packed occupancy, base coordinates, tags and a list of child descriptions that point
 * back to it as Parent. Each property setter normalizes the value, compares it with the stored one
 * and calls OnItemModified only on a real change. The child list is a copy-on-write array swapped
 * under m_assignmentsLock, while parent links and ItemModified subscriptions are updated after the
 * lock is released. The clear, replace, emptiness and serialize overrides each walk the same field
 * set, so a new field has to be handled in all of them.
 */
using BosMon.Collections;
using BosMon.Data.Location;
using BosMon.Data.Serialization;
using BosMon.Exceptions;
using BosMon.Utils;
using BosMon.UserManagement;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace BosMon.Data.Descriptions
{
	public class VehicleDescription : DescriptionWithLocation<VehicleDescription>
	{
		#region Member
		/// <summary>
		/// Upper bound checked by IsAddressValid; the lower bound is 1, so both "" and a
		/// 33-character address are rejected.
		/// </summary>
		public const int ADDRESS_LEN = 32;
		private string m_site;
		private string m_vehicleType;
		private string m_externalId;
		private string m_icon;
		private OCCUPANCY m_occupancy;
		private GeoCoordinates m_baseCoordinates;

		/// <summary>
		/// Serializes the writers of m_assignments; readers never take it and rely on the volatile
		/// field to see the latest array reference.
		/// </summary>
		private readonly object m_assignmentsLock = new object();
		/// <summary>
		/// Readers such as Descriptions and EnumDescriptions read this field once and use that
		/// snapshot, so writers only ever assign a new reference here under the lock.
		/// </summary>
		private volatile IDescriptionWithParent[] m_assignments = DescriptionAssignments.Empty;
		private readonly LazyAccountTagsArray m_tags = new LazyAccountTagsArray();
		#endregion

		#region Constructor
		public VehicleDescription(string address, string location,
			string site, string vehicleType, string shortDescription, string longDescription, string externalId, string icon,
			OCCUPANCY occupancy, GeoCoordinates baseCoordinates, int[] tagIds, IReadOnlyList<IDescriptionWithParent> descriptions)
			: base(address, location, shortDescription, longDescription)
		{
			// Runs before the other fields are set, while m_assignments still holds the empty
			// initial array, so each given description that ends up in the list is attached with
			// this vehicle as Parent.
			SetDescriptions(descriptions);
			// Goes through the Site setter, whereas the remaining fields are written directly.
			Site = GenNonNullTrimmedString(site);
			m_vehicleType = GenNonNullString(vehicleType);
			m_externalId = GenNonNullString(externalId);
			m_occupancy = occupancy;
			m_baseCoordinates = baseCoordinates;
			// This constructor takes tags as ids; the next one takes AccountTag values instead.
			m_tags.Ids = tagIds;
			m_icon = GenNonNullTrimmedString(icon);
		}

		public VehicleDescription(string address, string location,
			string site, string vehicleType, string shortDescription, string longDescription, string externalId, string icon,
			OCCUPANCY occupancy, GeoCoordinates baseCoordinates, AccountTag[] tags, IReadOnlyList<IDescriptionWithParent> descriptions)
			: base(address, location, shortDescription, longDescription)
		{
			SetDescriptions(descriptions);
			Site = GenNonNullTrimmedString(site);
			m_vehicleType = GenNonNullString(vehicleType);
			m_externalId = GenNonNullString(externalId);
			m_occupancy = occupancy;
			m_baseCoordinates = baseCoordinates;
			m_tags.Values = tags;
			m_icon = GenNonNullTrimmedString(icon);
		}

		/// <summary>
		/// Without base coordinates (GeoCoordinates.Empty).
		/// </summary>
		public VehicleDescription(string address, string location,
			string site, string vehicleType, string shortDescription, string longDescription, string externalId, string icon,
			OCCUPANCY occupancy, AccountTag[] tags, IReadOnlyList<IDescriptionWithParent> descriptions)
			: this(address, location, site, vehicleType, shortDescription, longDescription, externalId, icon, occupancy, GeoCoordinates.Empty, tags, descriptions)
		{
		}
		#endregion

		#region Properties
		public IReadOnlyList<IDescriptionWithParent> Descriptions
		{
			get { return m_assignments; }
		}
		public string Icon
		{
			get { return m_icon; }
			set
			{
				// The value is passed through GenNonNullTrimmedString before comparing, so a value
				// that normalizes to the stored icon fires no event.
				string icon = VehicleDescription.GenNonNullTrimmedString(value);
				if (m_icon != icon)
				{
					m_icon = icon;
					OnItemModified();
				}
			}
		}
		public string Site
		{
			get { return m_site; }
			set
			{
				string site = VehicleDescription.GenNonNullTrimmedString(value);
				if (m_site != site)
				{
					m_site = site;
					OnItemModified();
				}
			}
		}
		public OCCUPANCY Occupancy
		{
			get { return m_occupancy; }
			set
			{
				if (m_occupancy != value)
				{
					m_occupancy = value;
					OnItemModified();
				}
			}
		}
		public GeoCoordinates BaseCoordinates
		{
			get { return m_baseCoordinates; }
			set
			{
				if (m_baseCoordinates != value)
				{
					m_baseCoordinates = value;
					OnItemModified();
				}
			}
		}

		public string VehicleType
		{
			get { return m_vehicleType; }
			set
			{
				// VehicleType and ExternalId use GenNonNullString, while Site and Icon use the
				// trimming variant.
				value = GenNonNullString(value);
				if (m_vehicleType != value)
				{
					m_vehicleType = value;
					OnItemModified();
				}
			}
		}

		public string ExternalId
		{
			get { return m_externalId; }
			set
			{
				value = GenNonNullString(value);
				if (m_externalId != value)
				{
					m_externalId = value;
					OnItemModified();
				}
			}
		}
		#endregion

		#region Methods

		public IEnumerable<AccountTag> GetTags()
		{
			// Reads the tag values once and yields nothing when they are null, so callers need no
			// null check.
			var tags = m_tags.Values;
			if (tags != null) {
				foreach (var tag in tags) {
					yield return tag;
				}
			}
		}

		public AccountTag[] Tags {
			get { return m_tags.Values; }
			set {
				// Two nulls count as unchanged; one null against any array, even an empty one,
				// counts as a change; two arrays are compared element by element in order.
				var old = m_tags.Values;
				if (old == null || value == null) {
					if (old == null && value == null)
						return;
				} else if (old.SequenceEqual(value))
					return;
				m_tags.Values = value;
				OnItemModified();
			}
		}

		public int[] TagIds {
            get { return m_tags.Ids; }
            set {
				// Same change rules as Tags, applied to ids: replacing [1,2] by [2,1] is a change,
				// replacing it by [1,2] is not.
				var old = m_tags.Ids;
				if (old == null || value == null) {
					if (old == null && value == null)
						return;
				} else if (old.SequenceEqual(value))
					return;
				m_tags.Ids = value;
				OnItemModified();
			}
        }

		public static string GetFormattedAddress(string s)
		{
			// Returns the input unchanged once it passes IsAddressValid; no reformatting happens.
			if (!IsAddressValid(s))
				throw new BosMonArgumentException();
			return s;
		}

		/// <summary>
		/// Fügt Objekte hinzu
		/// </summary>
		public void AddDescriptions(IReadOnlyList<IDescriptionWithParent> descriptions, bool raiseEvent = true)
		{
			if (descriptions == null) {
				throw new BosMonArgumentNullException("descriptions");
			}

			// Collects only new items: nulls, items already assigned and repeats within the input
			// are skipped. Example: input [a, null, b, b] with a already assigned yields [b].
			List<IDescriptionWithParent> changedDescriptions = new List<IDescriptionWithParent>();
			lock (m_assignmentsLock) {
				var assignment = m_assignments;
				for (int i = 0; i < descriptions.Count; ++i) {
					var item = descriptions[i];
					if (item == null)
						continue;
					if (assignment.Contains(item))
						continue;
					if (changedDescriptions.Contains(item))
						continue;
					changedDescriptions.Add(item);
				}

				// Nothing new means no merge, no parent updates and no ItemModified event.
				if (changedDescriptions.Count == 0)
					return;

				m_assignments = assignment.Merge(changedDescriptions.ToArray());
			}

			// Parent links and subscriptions change only after the new array is published and the
			// lock released, so code reached through the Parent setter never runs while the lock
			// is held.
			foreach (var i in changedDescriptions) {
				// Vorher nicht die Zuordnung des Vehicle zu den Descriptions ändern
				UpdateParent(i, this);
			}

			if (raiseEvent)
				OnItemModified();
		}

		/// <summary>
		/// Single-item form of AddDescriptions: a description already assigned returns early
		/// without touching its Parent or raising an event.
		/// </summary>
		public void AddDescription(IDescriptionWithParent description, bool raiseEvent = true)
		{
			if (description == null) {
				throw new BosMonArgumentNullException("description");
			}
			lock (m_assignmentsLock) {
				var assignment = m_assignments;
				if (assignment.Contains(description)) {
					return;
				}
				m_assignments = assignment.Merge(description);
			}
			UpdateParent(description, this);
			if (raiseEvent)
				OnItemModified();
		}

		/// <summary>
		/// A description that is not assigned is ignored; otherwise it leaves the array, its Parent
		/// is set to null and this vehicle's handler is removed from it.
		/// </summary>
		public void RemoveDescription(IDescriptionWithParent description, bool raiseEvent = true)
		{
			if (description == null) {
				throw new BosMonArgumentNullException("description");
			}
			lock (m_assignmentsLock) {
				var assignment = m_assignments;
				if (!assignment.Contains(description)) {
					return;
				}
				m_assignments = assignment.RemoveItem(description);
			}
			UpdateParent(description, null);
			if (raiseEvent)
				OnItemModified();
		}

		void OnAssignedDescriptionModified(object sender, DescriptionItemModifiedEventArgs e)
		{
			// Only a description whose Parent no longer is this vehicle triggers the cleanup;
			// ordinary edits of a child that is still attached pass through without effect here.
			var description = e.NewItem as IDescriptionWithParent;
			if (description != null && description.Parent != this) {
				/// Fallback: if for any reason the description has orphaned, we remove AND unsubscribe it
				description.ItemModified -= OnAssignedDescriptionModified;
				lock (m_assignmentsLock) {
					var assignment = m_assignments;
					if (!assignment.Contains(description))
						return;
					m_assignments = assignment.RemoveItem(description);
				}
				OnItemModified();
			}
		}

		/// <summary>
		/// updates the parent of the Description and maintains the event handler
		/// </summary>
		void UpdateParent(IDescriptionWithParent description, IDescription newParent)
		{
			// Unsubscribing first keeps at most one subscription per description even when
			// UpdateParent is called repeatedly with the same parent.
			description.ItemModified -= OnAssignedDescriptionModified;
			// Parent is written only on a real change.
			if (description.Parent != newParent)
				description.Parent = newParent;
			if (newParent != null)
				description.ItemModified += OnAssignedDescriptionModified;
		}

        /// <summary>
        /// Replaces all descriptions with the given descriptions
        /// </summary>
        /// <returns>true if assignments changed, else false (e.g. when all given Descriptions are already assigned)</returns>
        private bool SetDescriptions(IReadOnlyList<IDescriptionWithParent> descriptions)
		{
			IDescriptionWithParent[] old, replaced;
			lock (m_assignmentsLock) {
				// When TryCreate reports no change, nothing is swapped or relinked and false is
				// returned.
				old = m_assignments;
				if (!DescriptionAssignments.TryCreate(old, descriptions, out replaced))
					return false;
				m_assignments = replaced;
			}

			// Items present in both arrays keep their Parent and subscription; only dropped items
			// are detached and only added items attached. Example: old [a,b], new [b,c] detaches a
			// and attaches c.
			foreach (var item in old) {
				if (Array.IndexOf(replaced, item) < 0)
					UpdateParent(item, null);
			}
			foreach (var replacedItem in replaced) {
				if (Array.IndexOf(old, replacedItem) < 0)
					UpdateParent(replacedItem, this);
			}
			return true;
		}

		public T[] GetDescriptions<T>() where T : IDescriptionWithParent
		{
			return EnumDescriptions<T>().ToArray();
		}

		private IEnumerable<T> EnumDescriptions<T>() where T : IDescriptionWithParent
		{
			// The array is read once, so a concurrent swap does not disturb an enumeration already
			// running.
			var descriptions = m_assignments;
			for (int i = 0; i < descriptions.Length; i++) {
				var description = descriptions[i];
				if (!(description is T))
					continue;
				yield return (T)description;
			}
		}

		public override bool IsEmpty()
		{
			// True only if no child, no site, type, external id, icon, tag, occupancy or base
			// coordinates are set and the base part is empty as well.
			return m_assignments.Length == 0
				&& m_site.Length == 0
				&& string.IsNullOrEmpty(m_vehicleType)
				&& string.IsNullOrEmpty(m_externalId)
				&& string.IsNullOrEmpty(m_icon)
				&& m_tags.IsEmpty()
				&& m_occupancy.IsEmpty()
				&& m_baseCoordinates.IsEmpty()
				&& base.IsEmpty();
		}

		protected override bool InternalClear()
		{
			// Resets each field and reports true if the base part, the child list or at least one
			// field held a value; a vehicle with only an icon set gives true, a fully empty one
			// gives false.
			bool result = base.InternalClear();
			// Children are cleared through SetDescriptions, so any that leave the list also lose
			// their Parent link and this vehicle's handler.
			result |= SetDescriptions(null);

			if (m_site.Length > 0) {
				m_site = "";
				result = true;
			}
			if (!string.IsNullOrEmpty(m_vehicleType)) {
				m_vehicleType = "";
				result = true;
			}
			if (!string.IsNullOrEmpty(m_externalId)) {
				m_externalId = "";
				result = true;
			}
			if (!string.IsNullOrEmpty(m_icon)) {
				m_icon = "";
				result = true;
			}
			if (!m_tags.IsEmpty()) {
				m_tags.Clear();
				result = true;
			}
			if (!m_occupancy.IsEmpty()) {
				m_occupancy = default(OCCUPANCY);
				result = true;
			}
			if (!m_baseCoordinates.IsEmpty()) {
				m_baseCoordinates = GeoCoordinates.Empty;
				result = true;
			}
			return result;
		}

		protected override bool InternalReplaceBy(VehicleDescription description)
		{
			// Copies fields first, then the child list of the given vehicle; raises no event here
			// and only returns whether anything changed.
			var result = ReplaceFields(description);
			result |= SetDescriptions(description.Descriptions);
			return result;
		}

		private bool ReplaceFields(VehicleDescription description)
		{
			// Always true; OR-ing it into result records that at least one field changed.
			const bool THOW_EVENT = true;
			// Fields are written directly instead of through the setters, so no ItemModified fires
			// per field; callers act on the returned flag.
			bool result = base.InternalReplaceBy(description);
			if (m_site != description.m_site) {
				m_site = description.m_site;
				result |= THOW_EVENT;
			}
			if (m_externalId != description.m_externalId) {
				m_externalId = description.m_externalId;
				result |= THOW_EVENT;
			}
			if (m_vehicleType != description.m_vehicleType) {
				m_vehicleType = description.m_vehicleType;
				result |= THOW_EVENT;
			}
			if (m_occupancy != description.m_occupancy) {
				m_occupancy = description.m_occupancy;
				result |= THOW_EVENT;
			}
			if (m_baseCoordinates != description.m_baseCoordinates) {
				m_baseCoordinates = description.m_baseCoordinates;
				result |= THOW_EVENT;
			}
			if (m_tags != description.m_tags) {
				// Tags are copied as ids.
				m_tags.Ids = description.m_tags.Ids;
				result |= THOW_EVENT;
			}

			if (m_icon != description.m_icon) {
				m_icon = description.m_icon;
				result |= THOW_EVENT;
			}
			return result;
		}

		public bool ReplaceBy(VehicleDescription vehicleDescription, IReadOnlyList<IDescriptionWithParent> descriptions)
		{
			// Takes the fields from one vehicle but the child list from the separate argument,
			// then raises a single ItemModified for the whole update, and only if something
			// changed.
			bool changed = ReplaceFields(vehicleDescription);
			changed |= this.SetDescriptions(descriptions);

			if (changed)
				OnItemModified();
			return changed;
		}

		protected override void ValidateAddress(string address)
		{
			// Null raises the null-argument exception; an empty address or one longer than
			// ADDRESS_LEN raises the format exception.
			if (address == null) {
				throw new BosMonArgumentNullException("address");
			}
			if (!IsAddressValid(address)) {
				throw new BosMonFormatException(string.Format("Ungültige Fahrzeugadresse „{0}“: erwartet 1 bis {1} Zeichen.", address, ADDRESS_LEN));
			}
		}

		public static bool IsAddressValid(string address)
		{
			if (string.IsNullOrEmpty(address) || address.Length > ADDRESS_LEN) {
				return false;
			}
			return true;
		}

		protected override void InternalSerializeData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
		{
			base.InternalSerializeData(writer, additionalInfo);
			// Only non-empty values are written, so a vehicle with nothing beyond the base data
			// adds no entries of its own.
			if (m_site.Length > 0)
				writer.Write("site", m_site);
			if (m_externalId.Length > 0)
				writer.Write("extid", m_externalId);
			if (m_vehicleType.Length > 0)
				writer.Write("type", m_vehicleType);
			if (m_icon.Length > 0)
				writer.Write("icon", m_icon);
			if (!m_occupancy.IsEmpty())
				writer.Write("occu", m_occupancy.ToInteger());
			if (!m_baseCoordinates.IsEmpty()) {
				// Invariant formatting keeps '.' as the decimal separator regardless of the
				// current culture.
				writer.Write("lat", m_baseCoordinates.Latitude.ToString(NumberFormatInfo.InvariantInfo));
				writer.Write("lng", m_baseCoordinates.Longitude.ToString(NumberFormatInfo.InvariantInfo));
			}
		}

		public override string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
		{
			return "vehicle";
		}
		#endregion

		#region Hilfsstrukturen

		/// <summary>
		/// Four bytes packed into one int: FM in bits 0-7, GF in 8-15, ZF in 16-23 and AGT in
		/// 24-31; all four zero counts as empty.
		/// </summary>
		public struct OCCUPANCY : IEquatable<OCCUPANCY>
		{
			public byte ZF;
			public byte GF;
			public byte FM;
			public byte AGT;


			public OCCUPANCY(int value)
			{
				// Unpacks the int byte by byte; e.g. 0x04030201 gives FM=1, GF=2, ZF=3 and AGT=4.
				FM = (byte)(value & 0xFF);
				GF = (byte)((value >> 8) & 0xFF);
				ZF = (byte)((value >> 16) & 0xFF);
				AGT = (byte)((value >> 24) & 0xFF);
			}

			public OCCUPANCY(byte zf = 0, byte gf = 0, byte fm = 0, byte agt = 0)
			{
				ZF = zf;
				GF = gf;
				FM = fm;
				AGT = agt;
			}

			public OCCUPANCY(string value)
				: this((string.IsNullOrEmpty(value)) ? 0 : Int32.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture))
			{
			}

			public int ToInteger()
			{
				// Inverse of the int constructor; an AGT of 128 or more makes the result negative,
				// which the int and string constructors read back to the same bytes.
				return (FM | (GF << 8) | (ZF << 16) | (AGT << 24));
			}

			public override string ToString()
			{
				return ToInteger().ToString(CultureInfo.InvariantCulture);
			}

			public override bool Equals(object obj)
			{
				if (obj is OCCUPANCY) {
					OCCUPANCY other = (OCCUPANCY)obj;
					return Equals(other);
				}
				return false;
			}

			public bool Equals(OCCUPANCY other)
			{
				return ZF == other.ZF && GF == other.GF && FM == other.FM && AGT == other.AGT;
			}

			public static bool operator ==(OCCUPANCY x, OCCUPANCY y)
			{
				return x.Equals(y);
			}

			public static bool operator !=(OCCUPANCY x, OCCUPANCY y)
			{
				return !x.Equals(y);
			}

			public override int GetHashCode()
			{
				// Combines all four bytes, matching the fields compared in Equals.
				return Hashcode.Combine(ZF, GF, FM, AGT);
			}

			public bool IsEmpty()
			{
				return this.ZF == 0 && this.GF == 0 && this.FM == 0 && this.AGT == 0;
			}
		}
		#endregion
	}
}

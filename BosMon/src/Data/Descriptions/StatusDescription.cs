/*
 * Describes a status code together with its direction, status type, colours and the descriptions
 * assigned to it, for which it acts as parent. The assignment array is read without locking from a
 * volatile field, while writers compute its replacement under m_assignmentsLock. Parent links and
 * ItemModified subscriptions on the assigned descriptions are updated after the lock is released.
 * An assigned description that reports a different parent is dropped by the event handler. Setters
 * call OnItemModified only on a real change, and ReplaceBy calls it only when some field or
 * assignment changed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using BosMon.Utils;

namespace BosMon.Data.Descriptions
{
	public class StatusDescription : Description<StatusDescription>, IDescriptionWithColors
	{
		public enum STATUS_TYPE
		{
			Basic,
			TalkRequest,
			Extended,
			Ignore,
			UNKNOWN,
		}

		/// <summary>
		/// Only two underlying values exist and every alias equals one of them, so In, Receive and
		/// FROM_VEHICLE compare equal, and default is FROM_VEHICLE.
		/// </summary>
		public enum DIRECTION
		{
			FROM_VEHICLE,
			TO_VEHICLE,
			// names callers use for the same two directions
			FromVehicle = FROM_VEHICLE, In = FROM_VEHICLE, Receive = FROM_VEHICLE, FORWARD = FROM_VEHICLE, START = FROM_VEHICLE, RTU_MASTER = FROM_VEHICLE, LEFT_TO_RIGHT = FROM_VEHICLE, TRAIN_STATUS = FROM_VEHICLE,
			ToVehicle = TO_VEHICLE, Out = TO_VEHICLE, Send = TO_VEHICLE, BACKWARD = TO_VEHICLE, STOP = TO_VEHICLE, RTU_SUB = TO_VEHICLE, VEHICLE_STATUS = TO_VEHICLE,
		}

		private readonly object m_assignmentsLock = new object();
		/// <summary>
		/// Code that reads this array tolerates null entries, because the is-patterns in
		/// UpdateParent and EnumerateDescriptions fail on null.
		/// </summary>
		private volatile IDescriptionWithParent?[] m_assignments = DescriptionAssignments.Empty;

		private DIRECTION m_direction;
		private STATUS_TYPE m_statusType;
		private Color m_foreColor;
		private Color m_backColor;

		/// <summary>A basic status (the form the description stores build).</summary>
		public StatusDescription(string address, DIRECTION direction, string shortDescription, string longDescription, Color foreColor, Color backColor, IReadOnlyList<IDescriptionWithParent> descriptions)
			: this(address, direction, STATUS_TYPE.Basic, shortDescription, longDescription, foreColor, backColor, descriptions)
		{
		}

		/// <summary>
		/// Descriptions are attached through SetDescriptions, so each one gets this status as
		/// parent; if DescriptionAssignments rejects the list, the ignored result leaves the
		/// initial empty assignments.
		/// </summary>
		public StatusDescription(string address, DIRECTION direction, STATUS_TYPE statusType, string shortDescription, string longDescription, Color foreColor, Color backColor, IReadOnlyList<IDescriptionWithParent> descriptions)
			: base(address, shortDescription, longDescription)
		{
			m_direction = direction;
			m_statusType = statusType;
			m_foreColor = foreColor;
			m_backColor = backColor;
			SetDescriptions(descriptions);
		}

		protected override void ValidateAddress(string address)
		{
			if (address == null)
				throw new BosMonArgumentNullException(nameof(address));

			if (!IsAddressValid(address))
				throw new BosMonFormatException("Ungültiger Status „" + address + "“: erwartet 1 bis 2 Zeichen ohne Umlaute.");
		}

		/// <summary>
		/// Accepts one or two characters, each with a code of at most 127: "12" and "A" pass, while
		/// "", "123" and "ä" fail.
		/// </summary>
		public static bool IsAddressValid(string address)
		{
			if (address == null || address.Length < 1 || address.Length > 2)
				return false;

			foreach (var c in address)
			{
				if (c > 127 /*no US-ASCII*/)
					return false;
			}

			return true;
		}

		public DIRECTION Direction
		{
			get { return m_direction; }
			set
			{
				if (m_direction != value)
				{
					m_direction = value;
					OnItemModified();
				}
			}
		}

		public STATUS_TYPE StatusType
		{
			get { return m_statusType; }
			set
			{
				if (m_statusType != value)
				{
					m_statusType = value;
					OnItemModified();
				}
			}
		}

		public Color ForeColor
		{
			get { return m_foreColor; }
			set
			{
				if (m_foreColor != value)
				{
					m_foreColor = value;
					OnItemModified();
				}
			}
		}

		public Color BackColor
		{
			get { return m_backColor; }
			set
			{
				if (m_backColor != value)
				{
					m_backColor = value;
					OnItemModified();
				}
			}
		}

		public IReadOnlyList<IDescriptionWithParent> Descriptions
		{
			get { return m_assignments; }
		}

		/// <summary>
		/// Any value other than FROM_VEHICLE, which covers TO_VEHICLE and all its aliases, gets the
		/// second label.
		/// </summary>
		public string GetFormattedDirection()
		{
			switch (m_direction)
			{
				case DIRECTION.FROM_VEHICLE:
					return "KFZ -> LST";
				default:
					return "LST -> KFZ";
			}
		}

		public string GetFormattedStatusType()
		{
			switch (m_statusType)
			{
				case STATUS_TYPE.Basic:
					return "Basis-Status";
				case STATUS_TYPE.TalkRequest:
					return "Sprechwunsch";
				case STATUS_TYPE.Extended:
					return "Erweiterter Status";
				case STATUS_TYPE.Ignore:
					return "Ignorieren";
				// UNKNOWN and values outside the enum fall back to the enum name or number, e.g.
				// "UNKNOWN" or "9".
				default:
					return m_statusType.ToString();
			}
		}

		/// <summary>
		/// The handler is detached before Parent is touched, so an ItemModified raised by that
		/// assignment cannot reach OnAssignedDescriptionModified, and repeated calls never
		/// subscribe twice. It is attached again only when a parent is set; null entries and
		/// descriptions without a parent link are ignored.
		/// </summary>
		private void UpdateParent(IDescription? description, IDescription? parent)
		{
			if (description is IDescriptionWithParent descriptionWithParent)
			{
				descriptionWithParent.ItemModified -= OnAssignedDescriptionModified;

				if (!ReferenceEquals(descriptionWithParent.Parent, parent))
					descriptionWithParent.Parent = parent;

				if (parent != null)
					descriptionWithParent.ItemModified += OnAssignedDescriptionModified;
			}
		}
		/// <summary>
		/// A description already in the array, by its Equals, is ignored without an event. The
		/// parent link and subscription are set outside the lock, and passing raiseEvent false lets
		/// callers make several changes before reporting once.
		/// </summary>
		public void AddDescription(IDescriptionWithParent description, bool raiseEvent = true)
		{
			if (description == null)
				throw new BosMonArgumentNullException(nameof(description));

			lock (m_assignmentsLock)
			{
				var assignments = m_assignments;
				if (assignments.Contains(description))
					return;

				m_assignments = ArrayEx.Merge(assignments, description);
			}

			UpdateParent(description, this);

			if (raiseEvent)
				OnItemModified();
		}

		/// <summary>
		/// Runs when an assigned description changes. If the changed item now has a different
		/// parent, it was moved elsewhere, so it is unsubscribed and dropped here without touching
		/// its new parent link.
		/// </summary>
		private void OnAssignedDescriptionModified(object sender, DescriptionItemModifiedEventArgs e)
		{
			// Parent was changed because of modification of assigned description
			if (e.NewItem is IDescriptionWithParent descriptionWithParent &&
				!ReferenceEquals(descriptionWithParent.Parent, this))
			{
				descriptionWithParent.ItemModified -= OnAssignedDescriptionModified;

				lock (m_assignmentsLock)
				{
					var assignments = m_assignments;
					if (!assignments.Contains(descriptionWithParent))
					{
						// Delayed modification event of item had already been removed previously (race condition)
						return;
					}

					m_assignments = ArrayEx.RemoveItem(assignments, descriptionWithParent);
				}

				OnItemModified();
			}
		}

		/// <summary>
		/// Mirrors AddDescription: an unknown description is ignored without an event, and a
		/// removed one gets a null parent and loses the subscription.
		/// </summary>
		public void RemoveDescription(IDescriptionWithParent description, bool raiseEvent = true)
		{
			if (description == null)
				throw new BosMonArgumentNullException(nameof(description));

			lock (m_assignmentsLock)
			{
				var assignments = m_assignments;
				if (!assignments.Contains(description))
					return;

				m_assignments = ArrayEx.RemoveItem(assignments, description);
			}

			UpdateParent(description, null);

			if (raiseEvent)
				OnItemModified();
		}

		/// <summary>
		/// Returns false if <paramref name="descriptions"/> is invalid.
		/// </summary>
		public bool SetDescriptions(IReadOnlyList<IDescriptionWithParent>? descriptions)
		{
			IDescriptionWithParent[] oldAssignments;
			IDescriptionWithParent?[] newAssignments;
			lock (m_assignmentsLock)
			{
				oldAssignments = m_assignments;

				// A rejected list leaves the assignments and all parent links untouched.
				if (!DescriptionAssignments.TryCreate(oldAssignments, descriptions, out newAssignments))
					return false;

				m_assignments = newAssignments;
			}

			// Only the difference is applied: old entries missing from the new array lose their
			// parent, new entries missing from the old one gain this status as parent, and entries
			// present in both keep their link and their single subscription.
			foreach (var item in oldAssignments)
			{
				if (Array.IndexOf(newAssignments, item) < 0)
					UpdateParent(item, null);
			}

			foreach (var item in newAssignments)
			{
				if (Array.IndexOf(oldAssignments, item) < 0)
					UpdateParent(item, this);
			}

			// Reached whenever the list was accepted, whether or not any entry changed.
			return true;
		}

		/// <summary>
		/// Returns all descriptions, which have type '<typeparamref name="T"/>'.
		/// </summary>
		public T[] GetDescriptions<T>()
			where T : IDescription
		{
			return EnumerateDescriptions<T>().ToArray();
		}

		/// <summary>
		/// foreach evaluates m_assignments once, so an enumeration keeps the array it started with
		/// even if another thread stores a replacement.
		/// </summary>
		private IEnumerable<T> EnumerateDescriptions<T>()
			where T: IDescription
		{
			foreach (var item in m_assignments)
			{
				if (item is T t)
					yield return t;
			}
		}

		/// <summary>
		/// Direction plays no part here, and the STATUS_TYPE default is Basic, so a status of any
		/// other type is not empty.
		/// </summary>
		public override bool IsEmpty()
		{
			return m_assignments.Length == 0 &&
					m_statusType == default &&
					m_foreColor.IsEmpty &&
					m_backColor.IsEmpty &&
					base.IsEmpty();
		}

		protected override bool InternalClear()
		{
			var modified = base.InternalClear();

			modified |= SetDescriptions(null);

			if (m_statusType != default)
			{
				m_statusType = default;
				modified = true;
			}

			if (!m_foreColor.IsEmpty)
			{
				m_foreColor = Color.Empty;
				modified = true;
			}

			if (!m_backColor.IsEmpty)
			{
				m_backColor = Color.Empty;
				modified = true;
			}

			return modified;
		}

		/// <summary>
		/// Raises no event itself and leaves Direction as it is.
		/// </summary>
		protected override bool InternalReplaceBy(StatusDescription description)
		{
			bool modified = ReplaceFields(description);

			// If not all descriptions were found because some parenting descriptions were not available yet we need to replace them again once this happens.
			modified |= SetDescriptions(description.Descriptions);
			return modified;
		}

		/// <summary>
		/// Replaces fields <see cref="Address"/>, <see cref="ShortDescription"/>, <see cref="LongDescription"/>, <see cref="StatusType"/>, <see cref="ForeColor"/>, <see cref="BackColor"/>.
		/// This function raises no event.
		/// </summary>
		private bool ReplaceFields(StatusDescription description)
		{
			bool modified = base.InternalReplaceBy(description);

			if (description.StatusType != m_statusType)
			{
				m_statusType = description.StatusType;
				modified = true;
			}

			if (description.m_foreColor != m_foreColor)
			{
				m_foreColor = description.m_foreColor;
				modified = true;
			}

			if (description.m_backColor != m_backColor)
			{
				m_backColor = description.m_backColor;
				modified = true;
			}

			return modified;
		}

		/// <summary>
		/// Both objects must share address and direction, otherwise BosMonInternalException is
		/// thrown before anything changes. Fields and assignments are then replaced, followed by
		/// one OnItemModified call, and only if something changed.
		/// </summary>
		public bool ReplaceBy(StatusDescription statusDescription, IReadOnlyList<IDescriptionWithParent> descriptions)
		{
			if (Address != statusDescription.Address)
				throw new BosMonInternalException("Address not equal: " + Address + " != " + statusDescription.Address);

			if (Direction != statusDescription.Direction)
				throw new BosMonInternalException($"Direction not equal: {Direction} != {statusDescription.Direction}");

			var modified = ReplaceFields(statusDescription);

			// If not all descriptions were found because some parenting descriptions were not available yet we need to replace them again once this happens.
			modified |= SetDescriptions(descriptions);

			if (modified)
				OnItemModified();

			return modified;
		}
		public override string GetSerializedObjectName(IBosMonSerializationAdditionalInfo? additionalInfo)
			=> "status";

		/// <summary>
		/// Colours are written only when set, as HTML colour strings: a named colour gives its
		/// name, e.g. "Red", and any other colour gives hex, e.g. FromArgb(255, 0, 128) gives
		/// "#FF0080".
		/// </summary>
		protected override void InternalSerializeData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo? additionalInfo)
		{
			base.InternalSerializeData(writer, additionalInfo);

			if (m_backColor != Color.Empty)
				writer.Write("background", ColorTranslator.ToHtml(m_backColor));

			if (m_foreColor != Color.Empty)
				writer.Write("color", ColorTranslator.ToHtml(m_foreColor));
		}
	}
}

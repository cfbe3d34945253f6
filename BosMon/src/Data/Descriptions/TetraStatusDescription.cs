/*
 * Describes a TETRA status address of up to five digits together with a status text, kept in the
 * form that GenNonNullTrimmedString returns. The setter compares that adjusted form, so an
 * assignment that adjusts to the current text makes no OnItemModified call. Replacement copies the
 * status, and a description counts as empty only when its status text is empty too.
 */
using BosMon.Data.Serialization;
using BosMon.Exceptions;
using BosMon.Utils;

namespace BosMon.Data.Descriptions
{
	public class TetraStatusDescription : Description<TetraStatusDescription>
	{
		public const int ADDRESS_MAX_LEN = 5;

		private string m_status;

		public TetraStatusDescription(string address)
			: this(address, null, null, null)
		{
			m_status = "";
		}

		public TetraStatusDescription(string address, string status, string shortDescr, string longDescr)
			: base(address, shortDescr, longDescr)
		{
			m_status = GenNonNullTrimmedString(status);
		}

		public virtual string Status
		{
			get { return m_status; }
			set
			{
				var valueAdjusted = GenNonNullTrimmedString(value);
				if (valueAdjusted != m_status)
				{
					m_status = valueAdjusted;
					OnItemModified();
				}
			}
		}

		public override bool IsEmpty()
		{
			return m_status.Length == 0
					&& base.IsEmpty();
		}

		/// <summary>
		/// Returns the address unchanged, and throws BosMonArgumentException when IsAddressValid
		/// rejects it.
		/// </summary>
		public static string GetFormattedAddress(string s)
		{
			if (!TetraStatusDescription.IsAddressValid(s))
				throw new BosMonArgumentException();

			return s;
		}

		/// <summary>
		/// Only null and addresses longer than ADDRESS_MAX_LEN, such as "123456", are rejected
		/// here; shorter ones are left to Converter.IsNumber.
		/// </summary>
		public static bool IsAddressValid(string address)
		{
			if (address == null || address.Length > TetraStatusDescription.ADDRESS_MAX_LEN)
				return false;

			return Converter.IsNumber(address);
		}

		protected override bool InternalReplaceBy(TetraStatusDescription description)
		{
			var modified = base.InternalReplaceBy(description);
			if (m_status != description.Status)
			{
				m_status = description.Status;
				modified = true;
			}

			return modified;
		}

		protected override void ValidateAddress(string address)
		{
			if (address == null)
				throw new BosMonArgumentNullException(nameof(address));

			if (!IsAddressValid(address))
				throw new BosMonFormatException($"Ungültiger TETRA-Status „{address}“: erwartet 1 bis {ADDRESS_MAX_LEN} Ziffern.");
		}
	}
}

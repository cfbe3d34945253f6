/*
 * Resolves the text shown for a description's short description, long description and location by
 * walking up its chain of parents. Each public method picks a case by runtime type, then passes
 * the description and its parent to a private helper. That helper resolves the parent's text
 * first, recursively, and then merges it with the child's own text. A VehicleWithStatusDescription
 * that has an ISSI description is shown through that ISSI description and its parent instead of
 * through its own fields.
 */
using System;
using System.Text.RegularExpressions;

namespace BosMon.Data.Descriptions
{
	public static class DisplayExtensions
	{
		public static string GetDisplayShortDescription(this IDescription description)
		{
			switch (description)
			{
				// Cases are tried in order and the first match wins, so a
				// VehicleWithStatusDescription never reaches the IDescriptionWithParent case; with
				// a null IssiDescription it breaks out and shows its own ShortDescription.
				case VehicleWithStatusDescription vehicleWithStatusDescription:
					var tetraIssiDescription = vehicleWithStatusDescription.IssiDescription;
					if (tetraIssiDescription != null)
						return GetDisplayShortDescriptionFromParent(tetraIssiDescription.Parent, tetraIssiDescription);
					break;

				case IDescriptionWithParent descriptionWithParent:
					return GetDisplayShortDescriptionFromParent(descriptionWithParent.Parent, description);
			}

			return description.ShortDescription;
		}

		public static string GetDisplayLongDescription(this IDescription description)
		{
			switch (description)
			{
				case VehicleWithStatusDescription vehicleWithStatusDescription:
					var tetraIssiDescription = vehicleWithStatusDescription.IssiDescription;
					if (tetraIssiDescription != null)
						return GetDisplayLongDescriptionFromParent(tetraIssiDescription.Parent, tetraIssiDescription);
					break;

				case IDescriptionWithParent descriptionWithParent:
					return GetDisplayLongDescriptionFromParent(descriptionWithParent.Parent, description);
			}

			return description.LongDescription;
		}

		public static string GetDisplayLocation(this IDescriptionWithLocation description)
		{
			switch (description)
			{
				case VehicleWithStatusDescription vehicleWithStatusDescription:
					var tetraIssiDescription = vehicleWithStatusDescription.IssiDescription;
					if (tetraIssiDescription != null)
						return GetDisplayLocationFromParent(tetraIssiDescription.Parent, tetraIssiDescription);
					break;

				case IDescriptionWithParent descriptionWithParent:
					return GetDisplayLocationFromParent(descriptionWithParent.Parent, description);
			}

			return description.Location;
		}

		/// <summary>
		/// The parent text comes from a recursive call, so a whole chain of parents resolves top
		/// down. A proxy shows only the parent text. Otherwise a non-empty child text wins, with
		/// each "%parent%" replaced by the parent text: parent "A" and child "%parent%/2" give
		/// "A/2". An empty child text falls back to the parent text, or to an empty string when
		/// there is no parent.
		/// </summary>
		private static string GetDisplayShortDescriptionFromParent(IDescription parent, IDescription description)
		{
			var parentDescr = parent != null
								? GetDisplayShortDescription(parent)
								: null;

			if (description is IDescriptionProxy)
				return parentDescr ?? String.Empty;

			var childDescr = description.ShortDescription;
			if (childDescr.Length > 0)
			{
				if (parentDescr != null) // is also to be used for formatting the child description?
					childDescr = childDescr.Replace("%parent%", parentDescr);

				return childDescr;
			}

			if (parentDescr != null)
				return parentDescr;

			return String.Empty;
		}

		/// <summary>
		/// Same rules as the short variant, applied to LongDescription.
		/// </summary>
		private static string GetDisplayLongDescriptionFromParent(IDescription parent, IDescription description)
		{
			var parentDescr = parent != null
								? GetDisplayLongDescription(parent)
								: null;

			if (description is IDescriptionProxy)
				return parentDescr ?? String.Empty;

			var childDescr = description.LongDescription;
			if (childDescr.Length > 0)
			{
				if (parentDescr != null) // is also to be used for formatting the child description?
					childDescr = childDescr.Replace("%parent%", parentDescr);

				return childDescr;
			}

			if (parentDescr != null)
				return parentDescr;

			return String.Empty;
		}

		private static string GetDisplayLocationFromParent(IDescription parent, IDescriptionWithLocation description)
		{
			string? parentDescr = null;

			// A parent without a location counts as no parent, so the child's own Location is used
			// with "%parent%" left unreplaced.
			if (parent is IDescriptionWithLocation parentWithLocation)
				parentDescr = parentWithLocation.GetDisplayLocation();

			if (description is IDescriptionProxy)
				return parentDescr ?? String.Empty;

			var childDescr = description.Location;
			if (childDescr.Length > 0)
			{
				if (parentDescr != null) // is also to be used for formatting the child description?
					childDescr = childDescr.Replace("%parent%", parentDescr);

				return childDescr;
			}

			if (parentDescr != null)
				return parentDescr;

			return String.Empty;
		}

		/// <summary>
		/// Collapses each run of whitespace in Opta into one space, e.g. "a \t  b" becomes "a b".
		/// </summary>
		private static string GetDisplayOpta(this TetraIssiDescription description)
			=> Regex.Replace(description.Opta, @"\s+", " ");
	}
}

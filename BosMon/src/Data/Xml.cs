using System.Text;
using BosMon.Data.Telegrams;

namespace BosMon.Data {

	/// <summary>
	/// Helper methods for Xml creation.
	/// </summary>
	public class Xml {

		/// <summary>
		/// Creates the xml part for a telegram. <br/>
		/// The created string only contains the telegram, without any surrounding tags.
		/// </summary>
		/// <param name="telegram">The telegram.</param>
		/// <param name="indentWith">An indent string to indent the xml.</param>
		/// <param name="numericTags">Indicates whether numeric tags for the xml should f.
		/// e.g. &lt;10&gt; instead of &lt;telegram&gt;.
		/// Numeric tags consume less data volume when sending the xml somehwere.</param>
		/// <returns>The xml part.</returns>
		public static string CreateXmlTelegram(ITelegram telegram, string indentWith, bool numericTags) {
			if(numericTags) {
				return telegram.ToNumericXml(indentWith);
			}
			return telegram.ToXml(indentWith);
		}

		/// <summary>
		/// Creates the xml part for a telegram. <br/>
		/// The created string only contains the telegram, without any surrounding tags. <br/>
		/// If withExtensions is true, all attached telegram extensions are automatically added.
		/// </summary>
		/// <param name="telegram">The telegram.</param>
		/// <param name="withExtensions">Indicates, whether attached extensions should be added to the xml.</param>
		/// <param name="indentWith">An indent string to indent the xml.</param>
		/// <param name="numericTags">Indicates whether numeric tags for the xml should f.
		/// e.g. &lt;10&gt; instead of &lt;telegram&gt;.
		/// Numeric tags consume less data volume when sending the xml somehwere.</param>
		/// <returns>The xml part.</returns>
		public static string CreateXmlTelegram(ITelegram telegram, bool withExtensions, string indentWith, bool numericTags) {
			if(numericTags) {
				return telegram.ToNumericXml(indentWith, withExtensions);
			}
			return telegram.ToXml(indentWith, withExtensions);
		}

		/// <summary>
		/// Creates the xml part for a telegram. <br/>
		/// The created string only contains the telegram, without any surrounding tags. <br/>
		/// The array containing indices of extensions to add should contain indices to all desired extension the order
		/// doesn't matter.
		/// </summary>
		/// <param name="telegram">The telegram.</param>
		/// <param name="extensionIdx">Indices of the extensions to add to the xml.</param>
		/// <param name="indentWith">An indent string to indent the xml.</param>
		/// <param name="numericTags">Indicates whether numeric tags for the xml should f.
		/// e.g. &lt;10&gt; instead of &lt;telegram&gt;.
		/// Numeric tags consume less data volume when sending the xml somehwere.</param>
		/// <returns>The xml part.</returns>
		public static string CreateXmlTelegram(ITelegram telegram, int[] extensionIdx, string indentWith, bool numericTags) {
			if(numericTags) {
				return telegram.ToNumericXml(indentWith, extensionIdx);
			}
			return telegram.ToXml(indentWith, extensionIdx);
		}

		/// <summary>
		/// Creates the xml part for a telegram. <br/>
		/// The created string only contains the telegram, without any surrounding tags.
		/// The array containing indices of extensions to add should contain indices to all desired extension the order
		/// doesn't matter. <br/>
		/// Use this method for higher performance, because string are appended to the given string builder.
		/// </summary>
		/// <param name="sb">The string builder to append to created string to.</param>
		/// <param name="telegram">The telegram.</param>
		/// <param name="extensionIdx">Indices of the extensions to add to the xml.</param>
		/// <param name="indentWith">An indent string to indent the xml.</param>
		/// <param name="numericTags">Indicates whether numeric tags for the xml should f.
		/// e.g. &lt;10&gt; instead of &lt;telegram&gt;.
		/// Numeric tags consume less data volume when sending the xml somehwere.</param>
		/// <returns>The xml part.</returns>
		public static void CreateXmlTelegram(StringBuilder sb, ITelegram telegram, int[] extensionIdx, string indentWith, bool numericTags) {
			if(numericTags) {
				sb.Append(telegram.ToNumericXml(indentWith, extensionIdx));
				return;
			}
			sb.Append(telegram.ToXml(indentWith, extensionIdx));
		}

		/// <summary>
		/// Creates the xml part for a telegram. <br/>
		/// The created string only contains the telegram, without any surrounding tags. <br/>
		/// The given extension collection might not have its internal list sorted by extension installation ID.
		/// </summary>
		/// <param name="telegram">The telegram.</param>
		/// <param name="extensions">Extensions to add to the xml.</param>
		/// <param name="indentWith">An indent string to indent the xml.</param>
		/// <param name="numericTags">Indicates whether numeric tags for the xml should f.
		/// e.g. &lt;10&gt; instead of &lt;telegram&gt;.
		/// Numeric tags consume less data volume when sending the xml somehwere.</param>
		/// <returns>The xml part.</returns>
		public static void CreateXmlTelegram(StringBuilder sb, ITelegram telegram, ITelegramExtensionsCollection extensions, string indentWith, bool numericTags) {
			// A null collection falls back to the telegram's own serializer with no extensions,
			// rather than its attached ones.
			if(extensions == null) {
				// do not add extensions
				if(numericTags) {
					sb.Append(telegram.ToNumericXml(indentWith, false));
				} else {
					sb.Append(telegram.ToXml(indentWith, false));
				}
				return;
			}

			// The numeric branch passes indentWith to the inner parts unchanged, while the
			// named-tag branch adds one tab.
			if(numericTags) {
				sb.Append(indentWith);
				sb.AppendLine("<10>");
				telegram.GetNumericXmlInnerParts(sb, indentWith);
				// Extensions are written in the collection's list order, and null entries are
				// skipped.
				for(int i = 0; i < extensions.Count; i++) {
					if(extensions[i] != null) {
						extensions[i].ToNumericXml(sb, indentWith);
					}
				}
				sb.Append(indentWith);
				sb.AppendLine("</10>");
			} else {
				sb.Append(indentWith);
				sb.AppendLine("<telegram>");
				telegram.GetXmlInnerParts(sb, indentWith + "\t");
				for(int i = 0; i < extensions.Count; i++) {
					if(extensions[i] != null) {
						// This branch calls ToXml on each extension, so extensions
						// use named tags like the telegram element.
						extensions[i].ToXml(sb, indentWith + "\t");
					}
				}
				sb.Append(indentWith);
				sb.AppendLine("</telegram>");
			}
		}

		/// <summary>
		/// Creates the xml part for a telegram. <br/>
		/// The created string only contains the telegram, without any surrounding tags. <br/>
		/// The given extension collection might not have its internal list sorted by extension installation ID.
		/// </summary>
		/// <param name="telegram">The telegram.</param>
		/// <param name="extensions">Extensions to add to the xml.</param>
		/// <param name="indentWith">An indent string to indent the xml.</param>
		/// <param name="numericTags">Indicates whether numeric tags for the xml should f.
		/// e.g. &lt;10&gt; instead of &lt;telegram&gt;.
		/// Numeric tags consume less data volume when sending the xml somehwere.</param>
		/// <returns>The xml part.</returns>
		public static string CreateXmlTelegram(ITelegram telegram, ITelegramExtensionsCollection extensions, string indentWith, bool numericTags) {
			StringBuilder sb = new StringBuilder();
			CreateXmlTelegram(sb, telegram, extensions, indentWith, numericTags);
			return sb.ToString();
		}

		/// <summary>
		/// Escapes a xml value string for xml data exchange. <br/>
		/// Characters that need escaping are replace by valid expressions. <br/>
		/// If a null string is given, null is returned.
		/// </summary>
		/// <param name="s">The string to escape.</param>
		/// <returns>The escapes xml string.</returns>
		public static string EscapeForXml(string s) {
			if(s == null) {
				return s;
			}
			// The ampersand must be replaced first; replacing it later would escape the '&' of the
			// entities already inserted, turning "<" into "&amp;lt;".
			return s.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&apos;");
		}
	}
}

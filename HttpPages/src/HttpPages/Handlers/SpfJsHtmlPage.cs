/*
 * Nests SpfRecord in the page class: a serializable set of optional strings plus body parts,
 * written under fixed keys. GetSerializedData writes only strings that hold a value, so a null or
 * empty string leaves its key out entirely. BodyParts is written whenever it is non-null, and the
 * same additionalInfo is passed on so the parts serialize with the same context. The record
 * reports an empty object name.
 */
using BosMon;
using BosMon.Data.Serialization;
using System.Collections.Generic;

namespace HttpPages.Handlers
{
    public class SpfJsHtmlPage : HtmlPage
    {
        public class SpfRecord : IBosMonSerializable
        {
            /// <summary>
            /// These are the key names written to the serializer, so renaming one changes the
            /// output any reader of this record depends on.
            /// </summary>
            public const string
                TITLE = "title",
                URL = "url",
                HEAD = "head",
                FOOT = "foot",
                ATTR = "attr",
                BODY = "body",
                NAME = "name",
                REDIRECT = "redirect";

            public string Title;
            public string Url;
            public string Head;
            public string Foot;
            public string Attr;
            /// <summary>
            /// Each part is itself IBosMonSerializable and is serialized with the additionalInfo
            /// given to this record.
            /// </summary>
            public IEnumerable<IBosMonSerializable> BodyParts;
            public string Name;
            public string Redirect;

            public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
            {
                // Begin and End bracket the object, and every field write must happen between
                // them.
                writer.Begin();
                if (!string.IsNullOrEmpty(Title))
                {
                    writer.Write(TITLE, Title);
                }
                if (!string.IsNullOrEmpty(Url))
                {
                    writer.Write(URL, Url);
                }
                if (!string.IsNullOrEmpty(Head))
                {
                    writer.Write(HEAD, Head);
                }
                if (!string.IsNullOrEmpty(Foot))
                {
                    writer.Write(FOOT, Foot);
                }
                if (!string.IsNullOrEmpty(Attr))
                {
                    writer.Write(ATTR, Attr);
                }
                // Unlike the strings, an empty collection is still written; only null leaves out
                // the body key.
                if (BodyParts != null)
                {
                    writer.Write(BODY, BodyParts, additionalInfo);
                }
                if (!string.IsNullOrEmpty(Name))
                {
                    writer.Write(NAME, Name);
                }
                if (!string.IsNullOrEmpty(Redirect))
                {
                    writer.Write(REDIRECT, Redirect);
                }
                writer.End();
            }

            /// <summary>
            /// This always returns an empty name rather than null.
            /// </summary>
            public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
            {
                return string.Empty;
            }
        }
    }
}

/*
 * Contract that exposes the plugin's browser forms and opens a URI for a given form id.
 */
using System;
using System.Windows.Forms;


namespace MiscWindows {
    public interface IMiscWindowsPlugin {
        IWebbrowserForm[] WebbrowserForms {
            get;
        }
        void OpenUrl(Uri uri, int formId);
    }
}

/*
 * Contract for a numbered, named window that opens a URI and exposes its window state.
 */
using System;
using System.Windows.Forms;


namespace MiscWindows
{
    public interface IWebbrowserForm
    {
        int Id { get; }
        string Name { get; }

        void OpenUrl(Uri uri);

        FormWindowState WindowState { get; set; }
    }
}

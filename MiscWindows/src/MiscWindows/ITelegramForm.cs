/*
 * Contract for a numbered, named window that displays a telegram, either alone or with a variables
 * collection, and exposes its window state.
 */
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using System.Windows.Forms;


namespace MiscWindows
{
    public interface ITelegramForm
    {
        int Id { get; }
        string Name { get; }

        void ShowTelegram(IVariablesCollection variables, ITelegram telegram);
        void ShowTelegram(ITelegram telegram);

        FormWindowState WindowState { get; set; }
    }
}

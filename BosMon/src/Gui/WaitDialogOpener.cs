/*
 * Declares no members of its own; everything comes from WaitDialogItem.
 */
namespace BosMon.Gui
{
    public class WaitDialogOpener : WaitDialogItem
    {
    }
}

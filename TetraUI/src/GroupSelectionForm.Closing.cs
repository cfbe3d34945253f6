/*
 * Stops the one-second refresh timer once the form has closed.
 */
using System.Windows.Forms;

internal sealed partial class GroupSelectionForm
{
    private void OnFormClosed(object sender, FormClosedEventArgs e)
    {
        this.timerAutoUpdate.Stop();
    }
}

/*
 * An IDescription that also supplies foreground and background colors.
 */
using System.Drawing;
namespace BosMon.Data.Descriptions
{
    public interface IDescriptionWithColors : IDescription
    {
        Color ForeColor { get; }

        Color BackColor { get; }
    }
}

/*
 * Carries one IPerspective, set once at construction, to handlers; it does not derive from
 * EventArgs.
 */
namespace BosMon.Gui
{
    public class PerspectiveEventArgs
    {
        public readonly IPerspective Perspective;

        public PerspectiveEventArgs(IPerspective perspective)
        {
            Perspective = perspective;
        }
    }
}

/*
 * Declares an observed item with a description, a settable parameterless callback and an Alive
 * method.
 */
using BosMon.Collections;
using BosMon.Data;

namespace BosMon.Utils
{
    public delegate void ObserverCallbackMethod();

    public interface IBosMonObserverItem
    {
        void Alive();
        string Description { get; set; }
        ObserverCallbackMethod CallbackMethod { get; set; }
    }
}

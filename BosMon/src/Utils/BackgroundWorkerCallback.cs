/*
 * Declares a callback that receives a timeout flag and an untyped state object.
 */
using BosMon.Gui;


namespace BosMon.Utils
{
	public delegate void BackgroundWorkerCallback(bool timeout, object state);
}

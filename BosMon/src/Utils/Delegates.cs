/*
 * Declares a parameterless delegate type that returns nothing.
 */
using System;

namespace BosMon.Utils
{
    class Delegates
    {
    }
    /// <summary>
    /// Inside BosMon.Utils, this Action takes precedence over System.Action.
    /// </summary>
    public delegate void Action();
}

/*
 * Base contract for processors: a name plus disposal through IDisposable.
 */
using System;

namespace BosMon.Data.Processors
{
    public interface IEventProcessor : IDisposable
    {
        string Name { get; }
    }
}

/*
 * A collection of input providers that can also be copied into an array.
 */
using System.Collections.Generic;

namespace BosMon.Data
{
    public interface ITelegramInputProviderCollection : ICollection<ITelegramInputProvider>, IEnumerable<ITelegramInputProvider>, System.Collections.IEnumerable
    {
        ITelegramInputProvider[] ToArray();
    }
}

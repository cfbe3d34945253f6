/*
 * Generic iterable whose GetEnumerator returns a typed iterator, beside the inherited GetIterator.
 */
using System.Reflection.Emit;


internal interface ITypedIterable<T> : IIterable
{

   ITypedIterator<T> GetEnumerator();
}

/*
 * Declares a non-generic source that hands out an iterator on request.
 */
using System.Reflection.Emit;


internal interface IIterable
{
   IIterator GetIterator();
}

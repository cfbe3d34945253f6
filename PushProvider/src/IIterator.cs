/*
 * Non-generic cursor contract: advance with MoveNext, read Current, rewind with Reset.
 */
using System.Reflection.Emit;


internal interface IIterator
{
   bool MoveNext();
   object Current();

   void Reset();
}

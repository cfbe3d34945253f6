/*
 * Typed iterator whose Current hides the object-returning Current and adds Release.
 */
using System.Reflection.Emit;

using System.Runtime.CompilerServices;



internal interface ITypedIterator<T> : IIterator, IReleasable
{

   [SpecialName]
   new T Current();
}

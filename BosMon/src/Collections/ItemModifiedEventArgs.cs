/*
 * Carries the single item that an item-modified event reports as changed.
 */
using System;

namespace BosMon.Collections
{
  public class ItemModifiedEventArgs<T>: EventArgs
    {
    public readonly T Item;
    public ItemModifiedEventArgs (T item)
      {
      Item = item;
      }
    }
  }

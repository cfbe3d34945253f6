/*
 * Three lazy integer sequences are chained here, and each type serves as both its own enumerable
 * and its enumerator. MaskedPowerIterator pulls from a MixedPowerIterator seeded with its mask,
 * and that iterator pulls from a PowerOfTwoIterator. Each keeps an integer _state: -2 is an
 * instance not yet handed out, 0 is an enumerator before its first value, 1 means a value is ready
 * in _current, -3 is a step that holds _inner, and -1 means finished or released. Seed must be set
 * before GetEnumerator, which copies it into the enumerator's own field.
 */
using System;
using System.Threading;

/// <summary>
/// Sadrzi izvore nizova celih brojeva.
/// </summary>
internal static partial class IteratorSources
{
    /// <summary>
    /// Niz koji kombinuje prethodne clanove sa clanovima niza stepena broja dva.
    /// </summary>
    internal sealed partial class MixedPowerIterator : IValueEnumerable<int>, IValueProvider, IValueEnumerator<int>,
        IAdvanceable, IResettableValue
    {
        /// <summary>
        /// Only states 0 and 1 let HasValue do work; any other value makes it return false at once.
        /// </summary>
        private int _state;
        private int _current;
        /// <summary>
        /// GetEnumerator reuses this object only on the thread that created it, so enumeration from
        /// another thread gets its own state.
        /// </summary>
        private readonly int _ownerThreadId;
        /// <summary>
        /// Countdown copied from Seed in GetEnumerator; the first value comes out before any
        /// decrement.
        /// </summary>
        private int _remaining;
        public int Seed;
        /// <summary>
        /// _previous and _value hold the last two terms of the recurrence, and _innerValue holds
        /// the PowerOfTwoIterator term read on the previous step.
        /// </summary>
        private int _previous;
        private int _value;
        private IValueEnumerator<int> _inner;
        private int _innerValue;

        public MixedPowerIterator(int state)
        {
            _state = state;
            _ownerThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        /// <summary>
        /// With Seed 3, the first call yields 1, the next two yield derived values, and the fourth
        /// brings _remaining to 0 and ends, so a Seed of 1 or more gives exactly Seed values. A
        /// Seed of zero or less skips past the == 0 test on its first decrement, so the count does
        /// not stop the sequence then.
        /// </summary>
        bool IResettableValue.HasValue()
        {
            bool completed = false;
            try
            {
                switch(_state)
                {
                    // PowerOfTwoIterator(-2) is reused by its own GetEnumerator on this thread;
                    // state -3 then marks that _inner must be released if the step fails.
                    case 0:
                        _state = -1;
                        _previous = 0;
                        _value = 1;
                        _inner = ((IValueEnumerable<int>) new PowerOfTwoIterator(-2)).GetEnumerator();
                        _state = -3;
                        break;

                    case 1:
                        _state = -3;
                        _remaining--;
                        if(_remaining == 0)
                        {
                            ReleaseInner();
                            completed = true;
                            return false;
                        }

                        int last = _value;
                        // Because + binds tighter than ^, this is (last + _previous + _remaining)
                        // ^ (-1358275320 + _innerValue), using the inner term from the previous
                        // step. Second call with Seed 3: (1 + 0 + 2) ^ (-1358275320 + 1).
                        _value = last + _previous + _remaining ^ -1358275320 + _innerValue;
                        _previous = last;
                        break;

                    default:
                        completed = true;
                        return false;
                }

                // Each output consumes one inner term, which is saved for the next step's formula
                // while _current receives the value already computed.
                if(_inner.HasValue())
                {
                    _innerValue = _inner.GetCurrent();
                    _current = _value;
                    _state = 1;
                    completed = true;
                    return true;
                }

                ReleaseInner();
                _inner = null;
                completed = true;
                return false;
            }
            finally
            {
                // completed stays false only when an exception leaves the try, and then this
                // instance's Advance runs before the exception propagates.
                if(!completed)
                {
                    ((IAdvanceable) this).Advance();
                }
            }
        }

        /// <summary>
        /// Marks this iterator finished first, then calls Advance on _inner; for PowerOfTwoIterator
        /// that sets its state to -2, so its next HasValue returns false.
        /// </summary>
        private void ReleaseInner()
        {
            _state = -1;
            if(_inner != null)
            {
                _inner.Advance();
            }
        }

        int IValueEnumerator<int>.GetCurrent()
        {
            return _current;
        }

        /// <summary>
        /// Restarting is not supported; call GetEnumerator to get a fresh sequence.
        /// </summary>
        void IResettableValue.ClearValue()
        {
            throw new NotSupportedException();
        }

        object IResettableValue.GetCurrent()
        {
            return _current;
        }

        /// <summary>
        /// Hands out this instance once, while it is still in state -2 and on the creating thread;
        /// any other call gets a new instance in state 0. Seed is copied in either way, so later
        /// changes to Seed do not reach an enumerator already handed out.
        /// </summary>
        IValueEnumerator<int> IValueEnumerable<int>.GetEnumerator()
        {
            MixedPowerIterator iterator;
            if(_state == -2 && _ownerThreadId == Thread.CurrentThread.ManagedThreadId)
            {
                _state = 0;
                iterator = this;
            }
            else
            {
                iterator = new MixedPowerIterator(0);
            }

            iterator._remaining = Seed;
            return iterator;
        }

        IResettableValue IValueProvider.GetValueHolder()
        {
            return ((IValueEnumerable<int>) this).GetEnumerator();
        }
    }

    /// <summary>
    /// Niz koji maskira clanove niza <see cref="MixedPowerIterator"/> zadatom vrednoscu.
    /// </summary>
    internal sealed partial class MaskedPowerIterator : IValueEnumerable<int>, IValueProvider, IValueEnumerator<int>,
        IAdvanceable, IResettableValue
    {
        private int _state;
        private int _current;
        private readonly int _ownerThreadId;
        /// <summary>
        /// Copied from Seed in GetEnumerator; it XORs each inner term and also serves as the inner
        /// MixedPowerIterator's Seed.
        /// </summary>
        private int _mask;
        public int Seed;
        private int _remaining;
        private IValueEnumerator<int> _inner;

        public MaskedPowerIterator(int state)
        {
            _state = state;
            _ownerThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        /// <summary>
        /// Stops after 7 values or when the inner sequence ends, whichever comes first. A mask from
        /// 1 to 7 yields that many values; a larger, zero or negative mask yields 7.
        /// </summary>
        bool IResettableValue.HasValue()
        {
            bool completed = false;
            try
            {
                switch(_state)
                {
                    case 0:
                        _state = -1;
                        _remaining = 7;
                        MixedPowerIterator source = new MixedPowerIterator(-2);
                        source.Seed = _mask;
                        _inner = ((IValueEnumerable<int>) source).GetEnumerator();
                        _state = -3;
                        break;

                    case 1:
                        _state = -3;
                        if(_remaining == 0)
                        {
                            ReleaseInner();
                            completed = true;
                            return false;
                        }

                        break;

                    default:
                        completed = true;
                        return false;
                }

                // The two conditional XORs run in order, so the second test sees the result of the
                // first. Mask 3: first inner term 1 gives 1 ^ 3 = 2; 2 & 3 and 2 & 15 are both
                // nonzero, so 2 is returned.
                if(_inner.HasValue())
                {
                    int value = _inner.GetCurrent() ^ _mask;
                    if((value & 3) == 0)
                    {
                        value = value ^ 2005660044;
                    }

                    // Decremented only when a value is produced, so the case 1 check ends the
                    // sequence right after the seventh value.
                    _remaining--;
                    if((value & 15) == 0)
                    {
                        value = value ^ -1189707964;
                    }

                    _current = value;
                    _state = 1;
                    completed = true;
                    return true;
                }

                ReleaseInner();
                _inner = null;
                completed = true;
                return false;
            }
            finally
            {
                if(!completed)
                {
                    ((IAdvanceable) this).Advance();
                }
            }
        }

        /// <summary>
        /// Same teardown as in MixedPowerIterator: mark finished, then let the inner iterator run
        /// its Advance.
        /// </summary>
        private void ReleaseInner()
        {
            _state = -1;
            if(_inner != null)
            {
                _inner.Advance();
            }
        }

        int IValueEnumerator<int>.GetCurrent()
        {
            return _current;
        }

        void IResettableValue.ClearValue()
        {
            throw new NotSupportedException();
        }

        object IResettableValue.GetCurrent()
        {
            return _current;
        }

        /// <summary>
        /// Reuses this instance only in state -2 on the owning thread; the mask comes from Seed at
        /// this moment.
        /// </summary>
        IValueEnumerator<int> IValueEnumerable<int>.GetEnumerator()
        {
            MaskedPowerIterator iterator;
            if(_state == -2 && _ownerThreadId == Thread.CurrentThread.ManagedThreadId)
            {
                _state = 0;
                iterator = this;
            }
            else
            {
                iterator = new MaskedPowerIterator(0);
            }

            iterator._mask = Seed;
            return iterator;
        }

        IResettableValue IValueProvider.GetValueHolder()
        {
            return ((IValueEnumerable<int>) this).GetEnumerator();
        }
    }

    /// <summary>
    /// Beskonacan niz koji pocinje od 1 i udvostrucava se; kada bi dostigao 64 nastavlja se od 5.
    /// </summary>
    internal sealed class PowerOfTwoIterator : IValueEnumerable<int>, IValueProvider, IValueEnumerator<int>,
        IAdvanceable, IResettableValue
    {
        private int _state;
        private int _current;
        private readonly int _ownerThreadId;
        private int _nextNumber;

        public PowerOfTwoIterator(int state)
        {
            _state = state;
            _ownerThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        /// <summary>
        /// Resetting to -2 makes HasValue return false, and it lets GetEnumerator on the owning
        /// thread hand this instance out again, starting from 1.
        /// </summary>
        void IAdvanceable.Advance()
        {
            _state = -2;
        }

        /// <summary>
        /// Terms are 1, 2, 4, 8, 16, 32, then 5 in place of 64, then 10, 20, 40 and so on. 5 times
        /// a power of two never equals 64, so the wrap happens once. No case ends the sequence;
        /// only Advance stops it.
        /// </summary>
        bool IResettableValue.HasValue()
        {
            switch(_state)
            {
                case 0:
                    _state = -1;
                    _nextNumber = 1;
                    break;

                case 1:
                    _state = -1;
                    _nextNumber += _nextNumber;
                    if(_nextNumber == 64)
                    {
                        _nextNumber = 5;
                    }

                    break;

                default:
                    return false;
            }

            _current = _nextNumber;
            _state = 1;
            return true;
        }

        int IValueEnumerator<int>.GetCurrent()
        {
            return _current;
        }

        void IResettableValue.ClearValue()
        {
            throw new NotSupportedException();
        }

        object IResettableValue.GetCurrent()
        {
            return _current;
        }

        /// <summary>
        /// The first call on the owning thread reuses this instance; any other call gets a fresh
        /// one starting at 1.
        /// </summary>
        IValueEnumerator<int> IValueEnumerable<int>.GetEnumerator()
        {
            if(_state == -2 && _ownerThreadId == Thread.CurrentThread.ManagedThreadId)
            {
                _state = 0;
                return this;
            }

            return new PowerOfTwoIterator(0);
        }

        IResettableValue IValueProvider.GetValueHolder()
        {
            return ((IValueEnumerable<int>) this).GetEnumerator();
        }
    }
}

using System;
using System.Drawing;
using Microsoft.VisualC.StlClr.Generic;

namespace cliext.impl
{
    /// <summary>
    /// Growable array of values handed out by reference, so a caller can change an item in place.
    /// </summary>
    internal class RefDeque<TValue> : IDisposable
    {
        TValue[] _Myarray = new TValue[8];
        int _Mysize;

        public int size()
        {
            return _Mysize;
        }

        public void clear()
        {
            Array.Clear(_Myarray, 0, _Mysize);
            _Mysize = 0;
        }

        public void push_back(TValue _Val)
        {
            if (_Mysize == _Myarray.Length)
                Array.Resize(ref _Myarray, _Mysize * 2);
            _Myarray[_Mysize++] = _Val;
        }

        /// <summary>
        /// Removes the item at _Pos; the items after it move down one place.
        /// </summary>
        protected void erase_at(int _Pos)
        {
            if (!valid_bias(_Pos))
                throw new System.InvalidOperationException();
            Array.Copy(_Myarray, _Pos + 1, _Myarray, _Pos, _Mysize - _Pos - 1);
            _Myarray[--_Mysize] = default(TValue);
        }

        public bool valid_bias(int _Bias)
        {
            return _Bias >= 0 && _Bias < _Mysize;
        }

        public ref TValue this[int _Pos]
        {
            get
            {
                if (!valid_bias(_Pos))
                    throw new System.ArgumentOutOfRangeException("_Pos");
                return ref _Myarray[_Pos];
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                clear();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// The container of portions that CompIterator walks.
    /// </summary>
    internal class FeedQueue : RefDeque<Comps>, IRandomAccessContainer<Comps>
    {
    }

    /// <summary>
    /// The level records of a game, in the order the levels were played.
    /// </summary>
    internal class PurityList : RefDeque<LevelPurity>
    {
    }
}

namespace cliext
{
    /// <summary>
    /// Deque of portions: the base of every container, with iterator access from the front.
    /// </summary>
    internal class CompDeque : cliext.impl.FeedQueue
    {
        public CompIterator begin()
        {
            return new CompIterator(this, 0);
        }

        public void erase(CompIterator _Where)
        {
            erase_at(_Where.get_bias());
        }
    }

    /// <summary>
    /// Deque of points, such as a container's bubbles.
    /// </summary>
    internal class PointDeque : cliext.impl.RefDeque<PointF>
    {
        public ref PointF at(int _Pos)
        {
            return ref this[_Pos];
        }
    }

    partial struct CompIterator
    {
        public static ref Comps op_PointerDereference(ref CompIterator _Left)
        {
            return ref _Left._Mycont[_Left._Myoffset];
        }

        ref Comps IOutputIterator<Comps>.get_ref()
        {
            return ref _Mycont[_Myoffset];
        }
    }
}

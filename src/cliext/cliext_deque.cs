/*
 * Implements random-access iterators over a FeedQueue of Comps for the STL/CLR interfaces, plus
 * value-trait helpers for Comps and PointF. Each iterator is a struct pairing a container
 * reference with an integer offset. Every step first asks FeedQueue.valid_bias whether the target
 * offset is acceptable, and throws InvalidOperationException without moving if not. Comparisons
 * require both iterators to share one container object and then compare offsets. CompIterator can
 * also convert to the generic ContainerRandomAccessIterator and index relative to itself, while
 * CompRefIterator refuses writes through get_ref.
 */
using System;
using System.Drawing;
using Microsoft.VisualC.StlClr.Generic;
using Microsoft.VisualC.StlClr;

namespace cliext
{
    partial struct CompIterator : IRandomAccessIterator<Comps>
    {
        // represents a random-access iterator that designates a value, by storing a container pointer and an integer offset
        internal cliext.impl.FeedQueue _Mycont;
        internal int _Myoffset;
        /// <summary>
        /// Adopts the generic iterator's container, which must be a FeedQueue or the cast throws,
        /// and takes its bias as the offset.
        /// </summary>
        public CompIterator(ContainerRandomAccessIterator<Comps> _Right)
        {
            _Mycont = (cliext.impl.FeedQueue)_Right.container();
            _Myoffset = _Right.get_bias();
        }
        public CompIterator(cliext.impl.FeedQueue _Cont, int _Offset)
        {
            _Mycont = _Cont;
            _Myoffset = _Offset;
        }
        /// <summary>
        /// Writes a generic iterator for the same container and offset into e, the reverse of the
        /// constructor above.
        /// </summary>
        public void op_Implicit(ref ContainerRandomAccessIterator<Comps> e)
        {
            e = new ContainerRandomAccessIterator<Comps>(_Mycont, _Myoffset);
        }


        int IBaseIterator<Comps>.get_bias()
        {
            return get_bias();
        }
        public int get_bias()
        {
            return _Myoffset;
        }

        object IBaseIterator<Comps>.get_node()
        {
            return get_node();
        }
        /// <summary>
        /// Always null here; positions are told apart by offset.
        /// </summary>
        public object get_node()
        {
            return null;
        }

        bool IBaseIterator<Comps>.valid()
        {
            return valid();
        }
        /// <summary>
        /// True only with a container and an offset that FeedQueue.valid_bias accepts.
        /// </summary>
        public bool valid()
        {
            return (container() != null && _Mycont.valid_bias(_Myoffset));
        }

        object IBaseIterator<Comps>.container()
        {
            return container();
        }
        public object container()
        {
            return _Mycont;
        }

        void IBaseIterator<Comps>.next()
        {
            next();
        }
        public void next()
        {
            // The offset is checked before it changes, so a failed step leaves the iterator where
            // it was.
            if (!_Mycont.valid_bias(_Myoffset + 1))
            {
                throw new System.InvalidOperationException();
            }
            _Myoffset++;
        }

        bool IInputIterator<Comps>.equal_to(IInputIterator<Comps> _Right)
        {
            return equal_to(_Right);
        }
        public bool equal_to(IInputIterator<Comps> _Right)
        {
            // Iterators with no container, or of different containers, cannot be compared;
            // container objects are matched by reference.
            if (container() == null || container() != _Right.container())
            {
                throw new System.ArgumentException();
            }
            return (get_bias() == _Right.get_bias() && get_node() == _Right.get_node());
        }

        void IBidirectionalIterator<Comps>.prev()
        {
            prev();
        }
        public void prev()
        {
            if (!_Mycont.valid_bias(_Myoffset - 1))
            {
                throw new System.InvalidOperationException();
            }
            --_Myoffset;
        }

        int IRandomAccessIterator<Comps>.move(int _Offset)
        {
            return move(_Offset);
        }
        public int move(int _Offset)
        {
            int newoffset = _Myoffset + _Offset;
            if (!_Mycont.valid_bias(newoffset))
            {
                throw new System.InvalidOperationException();
            }
            _Myoffset = newoffset;
            return _Myoffset;
        }

        int IRandomAccessIterator<Comps>.distance(IRandomAccessIterator<Comps> _Right)
        {
            return distance(_Right);
        }
        public int distance(IRandomAccessIterator<Comps> _Right)
        {
            if (container() == null || container() != _Right.container())
            {
                throw new System.ArgumentException();
            }
            // Signed distance in offsets: offset 7 against offset 3 gives 4.
            return (get_bias() - _Right.get_bias());
        }

        bool IRandomAccessIterator<Comps>.less_than(IRandomAccessIterator<Comps> _Right)
        {
            return less_than(_Right);
        }
        public bool less_than(IRandomAccessIterator<Comps> _Right)
        {
            if (container() == null || container() != _Right.container())
            {
                throw new System.ArgumentException();
            }
            return (get_bias() < _Right.get_bias());
        }

        /// <summary>
        /// _Left is a struct copied into _Tmp, so only the returned copy moves; an out-of-range sum
        /// throws from move.
        /// </summary>
        public static CompIterator op_Addition(ref CompIterator _Left, int _Right)
        {
            CompIterator _Tmp = _Left;
            _Tmp.move(_Right);
            return _Tmp;
        }
        /// <summary>
        /// Indexes relative to this iterator: it[2] at offset 3 reads or writes the element at
        /// offset 5 through op_PointerDereference, while the iterator itself stays at 3.
        /// </summary>
        public Comps this[int _Pos]
        {
            get
            {
                CompIterator temp = op_Addition(ref this, _Pos);
                return op_PointerDereference(ref temp);
            }
            set
            {
                CompIterator temp = op_Addition(ref this, _Pos);
                op_PointerDereference(ref temp) = value;
            }
        }
    };

    /// <summary>
    /// Value hooks for Comps: construction returns the given value and destruction does nothing.
    /// </summary>
    class CompValueTraits
    {
        public static Comps make_value(ref Comps _Val)
        {	// construct value_type (Comps) from one argument
            return (_Val);
        }

        public static void unmake_value(ref Comps e)
        {	// destroy value_type (Comps)
        }

    };



    /// <summary>
    /// Same offset-based iterator as CompIterator, but with no indexing or conversion. Its
    /// IOutputIterator.get_ref always throws, so it cannot hand out a writable reference.
    /// </summary>
    struct CompRefIterator : IRandomAccessIterator<Comps>
    {
        // represents a random-access iterator that designates a value, by storing a container pointer and an integer offset
        internal cliext.impl.FeedQueue _Mycont;	// pointer to the container
        internal int _Myoffset;	// offset of designated item

        public CompRefIterator(cliext.impl.FeedQueue _Cont, int _Offset)
        {
            _Mycont = _Cont;
            _Myoffset = _Offset;
        }

        int IBaseIterator<Comps>.get_bias()
        {
            return get_bias();
        }
        public int get_bias()
        {
            return _Myoffset;
        }

        object IBaseIterator<Comps>.get_node()
        {
            return get_node();
        }
        public object get_node()
        {
            return (null);
        }

        bool IBaseIterator<Comps>.valid()
        {
            return valid();
        }

        public bool valid()
        {
            // test if iterator can be dereferenced
            return (container() != null && _Mycont.valid_bias(_Myoffset));
        }

        object IBaseIterator<Comps>.container()
        {
            return container();
        }
        public object container()
        {
            return (_Mycont);
        }

        void IBaseIterator<Comps>.next()
        {
            next();
        }
        public void next()
        {
            if (!_Mycont.valid_bias(_Myoffset + 1))
            {
                throw new System.InvalidOperationException();
            }
            _Myoffset++;
        }

        bool IInputIterator<Comps>.equal_to(IInputIterator<Comps> _Right)
        {
            return equal_to(_Right);
        }
        public bool equal_to(IInputIterator<Comps> _Right)
        {
            // test for iterator equality
            if (container() == null || container() != _Right.container())
            {
                throw new System.ArgumentException();
            }
            return (get_bias() == _Right.get_bias() && get_node() == _Right.get_node());
        }


        ref Comps IOutputIterator<Comps>.get_ref()
        {	// get reference to value
            throw new System.InvalidOperationException();
        }

        void IBidirectionalIterator<Comps>.prev()
        {
            prev();
        }
        /// <summary>
        /// As with next, a step to an offset valid_bias rejects throws before anything changes.
        /// </summary>
        public void prev()
        {
            // -- iterator
            if (!_Mycont.valid_bias(_Myoffset - 1))
            {
                throw new System.InvalidOperationException();
            }
            --_Myoffset;
        }

        int IRandomAccessIterator<Comps>.move(int _Offset)
        {
            return move(_Offset);
        }
        public int move(int _Offset)
        {
            int newoffset = _Myoffset + _Offset;
            if (!_Mycont.valid_bias(newoffset))
            {
                throw new System.InvalidOperationException();
            }
            _Myoffset = newoffset;
            return _Myoffset;
        }

        int IRandomAccessIterator<Comps>.distance(IRandomAccessIterator<Comps> _Right)
        {	// return difference of iterators
            return distance(_Right);
        }
        public int distance(IRandomAccessIterator<Comps> _Right)
        {	// return difference of iterators
            if (container() == null || container() != _Right.container())
            {
                throw new System.ArgumentException();
            }
            return (get_bias() - _Right.get_bias());
        }

        bool IRandomAccessIterator<Comps>.less_than(IRandomAccessIterator<Comps> _Right)
        {	// test for iterator less than
            return less_than(_Right);
        }
        public bool less_than(IRandomAccessIterator<Comps> _Right)
        {	// test for iterator less than
            if (container() == null || container() != _Right.container())
            {
                throw new System.ArgumentException();
            }
            return (get_bias() < _Right.get_bias());
        }

        /// <summary>
        /// Returns a moved copy; the source iterator is unchanged.
        /// </summary>
        public static CompRefIterator op_Addition(ref CompRefIterator _Left, int _Right)
        {	// return iterator + integer
            CompRefIterator _Tmp = _Left;
            _Tmp.move(_Right);
            return _Tmp;
        }
    };

    /// <summary>
    /// PointF counterpart of CompValueTraits; since PointF is a struct, make_value returns a copy
    /// of the point.
    /// </summary>
    class PointValueTraits
    {
        public static PointF make_value(ref PointF _Val)
        {	// construct value_type (PointF) from one argument
            return (_Val);
        }

        public static void unmake_value(ref PointF e)
        {	// destroy value_type (PointF)
        }

    };
}

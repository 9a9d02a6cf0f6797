// Stand-in for Microsoft's STL/CLR library (Microsoft.VisualC.StlClr), which is neither on NuGet
// nor in Mono: the iterator interfaces and the container iterator that src/cliext uses, with only
// the members the project calls.
namespace Microsoft.VisualC.StlClr.Generic
{
    public interface IBaseIterator<TValue>
    {
        int get_bias();
        object get_node();
        bool valid();
        object container();
        void next();
    }

    public interface IInputIterator<TValue> : IBaseIterator<TValue>
    {
        bool equal_to(IInputIterator<TValue> _Right);
    }

    public interface IOutputIterator<TValue> : IBaseIterator<TValue>
    {
        ref TValue get_ref();
    }

    public interface IBidirectionalIterator<TValue> : IInputIterator<TValue>, IOutputIterator<TValue>
    {
        void prev();
    }

    public interface IRandomAccessIterator<TValue> : IBidirectionalIterator<TValue>
    {
        int move(int _Offset);
        int distance(IRandomAccessIterator<TValue> _Right);
        bool less_than(IRandomAccessIterator<TValue> _Right);
    }

    public interface IRandomAccessContainer<TValue>
    {
    }

    // An iterator that names a container and an offset into it.
    public class ContainerRandomAccessIterator<TValue>
    {
        private readonly IRandomAccessContainer<TValue> _Mycont;
        private readonly int _Myoffset;

        public ContainerRandomAccessIterator(IRandomAccessContainer<TValue> _Cont, int _Offset)
        {
            _Mycont = _Cont;
            _Myoffset = _Offset;
        }

        public object container()
        {
            return _Mycont;
        }

        public int get_bias()
        {
            return _Myoffset;
        }
    }
}

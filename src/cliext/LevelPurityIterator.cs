namespace cliext
	{
/// <summary>
/// Random-access iterator over a PurityList, holding the container and an integer offset rather
/// than a node; it is a value type, so copies move independently.
/// </summary>
internal struct LevelPurityIterator
    : Microsoft.VisualC.StlClr.Generic.IRandomAccessIterator<LevelPurity>
	{	// store iterator over TList
	
	
	internal cliext.impl.PurityList _Mycont;	// the container
	internal int _Myoffset;	// the bias from container origin
	
	public LevelPurityIterator(cliext.impl.PurityList _Cont, int _Offset)
		{	// construct
		_Mycont = _Cont;
		_Myoffset = _Offset;
		}
	

// PUBLIC OPERATIONS
	

	public int get_bias()
		{
		return _Myoffset;
		}
	

	// interface
	public object get_node()
		{
		
		// There is no node for this iterator; always returns null, so equal_to compares offsets
		// only.
		return (null);
		}
	
		// interface
	public bool valid()
		{	// test for valid iterator with no pending increment
		// Valid only when attached to a container and the offset is one the container accepts.
		return container() != null && _Mycont.valid_bias(_Myoffset);
		}
	

		// interface
	public object container()
		{	// return pointer to container
		return (_Mycont);
		}

		// interface
	public void next()
		{	// postincrement iterator
		// The new offset is checked before the increment, so a failed step throws and leaves the
		// iterator where it was.
		if (!_Mycont.valid_bias(_Myoffset + 1))
			throw new System.InvalidOperationException();
		++_Myoffset;
		}

		// interface
	public bool equal_to(Microsoft.VisualC.StlClr.Generic.IInputIterator<LevelPurity> _Right)
		{	// test for iterator equality
		// Iterators over different containers cannot be compared; this throws rather than
		// returning false.
		if (container() == null || container() != _Right.container())
			throw new System.ArgumentException();
		return get_bias() == _Right.get_bias()
			&& get_node() == _Right.get_node();
		}

		// interface
	public void prev()
		{	// predecrement iterator
		if (!_Mycont.valid_bias(_Myoffset - 1))
			throw new System.InvalidOperationException();
		--_Myoffset;
		}

		// interface
	public int move(int _Offset)
		{	// increment by integer
		// Moving by a negative offset steps backward; the target is checked first, so a failed
		// move leaves the offset unchanged.
		int _Newoff = _Myoffset + _Offset;
		if (!_Mycont.valid_bias(_Newoff))
			throw new System.InvalidOperationException();
		return (_Myoffset = _Newoff);
		}

		// interface
	public int distance(Microsoft.VisualC.StlClr.Generic.IRandomAccessIterator<LevelPurity> _Right)
		{	// return difference of iterators
		if (container() == null || container() != _Right.container())
			throw new System.ArgumentException();
		// Positive when this iterator is ahead of _Right, e.g. offsets 5 and 2 give 3.
		return (get_bias() - _Right.get_bias());
		}

		// interface
	public bool less_than(Microsoft.VisualC.StlClr.Generic.IRandomAccessIterator<LevelPurity> _Right)
		{	// test if this < _Right
		if (container() == null || container() != _Right.container())
			throw new System.ArgumentException();
		return (get_bias() < _Right.get_bias());
		}

	[System.Runtime.CompilerServices.SpecialName]
	public static LevelPurityIterator op_Addition(ref LevelPurityIterator _Left, int _Right)
		{	// increment by integer
		// Moves a copy, so the left operand keeps its offset even though it is passed by ref.
		LevelPurityIterator _Tmp = _Left;
		_Tmp.move(_Right);
		return (_Tmp);
		}

	/// <summary>
	/// Indexes the container relative to this iterator's offset, so it[2] is two places ahead.
	/// </summary>
	public ref LevelPurity this[int _Pos]
		{	// subscript
		get
			{
				return ref _Mycont[_Myoffset + _Pos];
			}
		}
	

	// interface
	int Microsoft.VisualC.StlClr.Generic.IBaseIterator<LevelPurity>.get_bias()
		{
		return get_bias();
		}
	

	// interface
	object Microsoft.VisualC.StlClr.Generic.IBaseIterator<LevelPurity>.get_node()
		{
		return get_node();
		}

		// interface
	bool Microsoft.VisualC.StlClr.Generic.IBaseIterator<LevelPurity>.valid()
		{
		return valid();
		}

		// interface
	object Microsoft.VisualC.StlClr.Generic.IBaseIterator<LevelPurity>.container()
		{
		return container();
		}

		// interface
	void Microsoft.VisualC.StlClr.Generic.IBaseIterator<LevelPurity>.next()
		{
		next();
		}

		// interface
	bool Microsoft.VisualC.StlClr.Generic.IInputIterator<LevelPurity>.equal_to(Microsoft.VisualC.StlClr.Generic.IInputIterator<LevelPurity> _Right)
		{
		return equal_to(_Right);
		}

	// interface
	ref LevelPurity Microsoft.VisualC.StlClr.Generic.IOutputIterator<LevelPurity>.get_ref()
		{
		// Writing through this iterator's interface is not supported; it always throws.
		throw new System.InvalidOperationException();
		}

		// interface
	void Microsoft.VisualC.StlClr.Generic.IBidirectionalIterator<LevelPurity>.prev()
		{
		prev();
		}

		// interface
	int Microsoft.VisualC.StlClr.Generic.IRandomAccessIterator<LevelPurity>.move(int _Offset)
		{
		return move(_Offset);
		}

		// interface
	int Microsoft.VisualC.StlClr.Generic.IRandomAccessIterator<LevelPurity>.distance(Microsoft.VisualC.StlClr.Generic.IRandomAccessIterator<LevelPurity> _Right)
		{
		return distance(_Right);
		}

	// interface
	bool Microsoft.VisualC.StlClr.Generic.IRandomAccessIterator<LevelPurity>.less_than(Microsoft.VisualC.StlClr.Generic.IRandomAccessIterator<LevelPurity> _Right)
		{
		return less_than(_Right);
		}
	};
}

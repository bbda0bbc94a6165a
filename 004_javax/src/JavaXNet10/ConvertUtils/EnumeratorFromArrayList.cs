using System;
using System.Collections;
using javaNet.util;

namespace JavaXNet10.ConvertUtils
{
	/// <summary>
	/// Java's Vector enumeration: walks the live list by index, so later changes to the list show
	/// and never throw; nextElement past the end throws NoSuchElementException.
	/// </summary>
	public class EnumeratorFromArrayList : Enumeration
	{
		private ArrayList _list;
		private int _index = 0;

		public EnumeratorFromArrayList(ArrayList list)
		{
			_list = list;
		}

		public bool hasMoreElements()
		{
			return _index < _list.Count;
		}

		public object nextElement()
		{
			lock (_list.SyncRoot)
			{
				if (_index >= _list.Count)
					throw new NoSuchElementException();
				return _list[_index++];
			}
		}
	}
}

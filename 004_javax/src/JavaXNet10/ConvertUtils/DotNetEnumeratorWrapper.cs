using System;
using System.Collections;
using javaNet.util;

namespace JavaXNet10.ConvertUtils
{
	/// <summary>
	/// Java's Hashtable enumeration over a .NET enumerator. The elements are copied when it is
	/// made (under syncRoot when given), so later changes to the table do not break it.
	/// </summary>
	public class DotNetEnumeratorWrapper : Enumeration
	{
		private ArrayList _items = new ArrayList();
		private int _index = 0;

		public DotNetEnumeratorWrapper(IEnumerator enumerator) : this(enumerator, null)
		{
		}

		public DotNetEnumeratorWrapper(IEnumerator enumerator, object syncRoot)
		{
			if (syncRoot != null)
			{
				lock (syncRoot)
				{
					while (enumerator.MoveNext())
						_items.Add(enumerator.Current);
				}
			}
			else
			{
				while (enumerator.MoveNext())
					_items.Add(enumerator.Current);
			}
		}

		public bool hasMoreElements()
		{
			return _index < _items.Count;
		}

		public object nextElement()
		{
			if (_index >= _items.Count)
				throw new NoSuchElementException();
			return _items[_index++];
		}
	}
}

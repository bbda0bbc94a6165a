/*
 * Tests the javaNet.util collections and Calendar: a Vector enumeration that follows later
 * additions, Vector equality run from two threads, equality and hashing with null padding, removal
 * from a Hashtable while its keys are enumerated, and Calendar fields in local time.
 */
using System;
using Xunit;
using javaNet.util;

namespace JavaXNet10.Tests
{
	public class UtilTests
	{
		[Fact]
		public void VectorEnumerationFollowsTheLiveListAndEndsWithNoSuchElement()
		{
			Vector v = new Vector();
			v.addElement("a");
			// The enumeration exists before "b" is added, yet still returns it: it reads the live
			// list, not a snapshot.
			Enumeration e = v.elements();
			v.addElement("b");
			Assert.Equal("a", e.nextElement());
			Assert.Equal("b", e.nextElement());
			Assert.False(e.hasMoreElements());
			Assert.Throws<NoSuchElementException>(() => e.nextElement());
		}

		[Fact]
		public void VectorsComparedFromTwoThreadsDoNotDeadlock()
		{
			Vector a = new Vector();
			Vector b = new Vector();
			for (int i = 0; i < 100; i++)
			{
				a.addElement("x" + i);
				b.addElement("x" + i);
			}
			// The two threads compare the vectors in opposite orders 20000 times each. A deadlock
			// would show as a Join timeout.
			System.Threading.Thread t1 = new System.Threading.Thread(() => { for (int i = 0; i < 20000; i++) a.Equals(b); });
			System.Threading.Thread t2 = new System.Threading.Thread(() => { for (int i = 0; i < 20000; i++) b.Equals(a); });
			t1.IsBackground = t2.IsBackground = true;
			t1.Start();
			t2.Start();
			Assert.True(t1.Join(10000) && t2.Join(10000));
		}

		[Fact]
		public void VectorsPaddedWithNullsAreEqualAndHashAlike()
		{
			Vector a = new Vector();
			Vector b = new Vector();
			a.addElement("x");
			b.addElement("x");
			// setSize(2) pads each vector with one null. Equals and GetHashCode must accept null
			// elements, and lastIndexOf passes the null and finds "x" at 0.
			a.setSize(2);
			b.setSize(2);
			Assert.True(a.Equals(b));
			Assert.Equal(a.GetHashCode(), b.GetHashCode());
			Assert.Equal(0, a.lastIndexOf("x"));
		}

		[Fact]
		public void HashtableKeysSurviveChangesToTheTable()
		{
			Hashtable h = new Hashtable();
			h.put("a", 1);
			h.put("b", 2);
			// Both keys are still enumerated while each is removed, so n reaches 2 and the table
			// ends empty.
			Enumeration keys = h.keys();
			int n = 0;
			while (keys.hasMoreElements())
			{
				h.remove(keys.nextElement());
				n++;
			}
			Assert.Equal(2, n);
			Assert.True(h.isEmpty());
		}

		[Fact]
		public void CalendarFieldsAreLocalTimeOfTheDate()
		{
			DateTime local = new DateTime(2007, 4, 12, 12, 34, 56, DateTimeKind.Local);
			// ms is the UTC epoch time of the local time built above, so the Calendar fields must
			// come back in local time.
			long ms = (long)(local.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
			Calendar c = Calendar.getInstance();
			c.setTime(new Date(ms));
			Assert.Equal(2007, c.get(Calendar.YEAR));
			Assert.Equal(Calendar.APRIL, c.get(Calendar.MONTH));
			Assert.Equal(12, c.get(Calendar.DAY_OF_MONTH));
			Assert.Equal(12, c.get(Calendar.HOUR_OF_DAY));
			// HOUR is the 12-hour field, so 12 o'clock reads as 0, with AM_PM set to PM.
			Assert.Equal(0, c.get(Calendar.HOUR));
			Assert.Equal(Calendar.PM, c.get(Calendar.AM_PM));
			Assert.Equal(34, c.get(Calendar.MINUTE));
			Assert.Equal(ms, c.getTime().getTime());
		}
	}
}

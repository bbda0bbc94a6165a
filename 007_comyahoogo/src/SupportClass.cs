using System;
using System.Threading;

/// <summary>
/// Helpers that the translation from Java needs: Java-style threads and the Java byte, shift
/// and random-number operations that C# writes differently.
/// </summary>
public class SupportClass
{
	/// <summary>
	/// A Java thread: either runs a given ThreadStart, or is subclassed and overrides run().
	/// The underlying .NET thread is a background thread, so a thread that is still running does
	/// not keep the program alive after the UI has closed.
	/// </summary>
	public class ThreadClass : IThreadRunnable
	{
		private Thread threadField;

		[ThreadStatic]
		private static ThreadClass s_current;

		public ThreadClass()
		{
			threadField = new Thread(new ThreadStart(Run));
			threadField.IsBackground = true;
		}

		public ThreadClass(string Name) : this()
		{
			this.Name = Name;
		}

		public ThreadClass(ThreadStart Start)
		{
			threadField = new Thread(new ThreadStart(new Starter(this, Start).run));
			threadField.IsBackground = true;
		}

		public ThreadClass(ThreadStart Start, string Name) : this(Start)
		{
			this.Name = Name;
		}

		public ThreadClass(IThreadRunnable runnable) : this(new ThreadStart(runnable.run))
		{
		}

		private void Run()
		{
			s_current = this;
			run();
		}

		/// <summary>Runs the ThreadStart given to the constructor with Current() set to the owner.</summary>
		private class Starter
		{
			private ThreadClass owner;
			private ThreadStart start;

			public Starter(ThreadClass owner, ThreadStart start)
			{
				this.owner = owner;
				this.start = start;
			}

			public void run()
			{
				s_current = owner;
				start();
			}
		}

		/// <summary>The body of the thread; subclasses override it.</summary>
		public virtual void run()
		{
		}

		public virtual void Start()
		{
			threadField.Start();
		}

		public virtual void Interrupt()
		{
			threadField.Interrupt();
		}

		public void Join()
		{
			threadField.Join();
		}

		public bool IsAlive
		{
			get { return threadField.IsAlive; }
		}

		public Thread Instance
		{
			get { return threadField; }
		}

		/// <summary>As in Java, never null: an unnamed thread is "Thread-" and its number.</summary>
		public string Name
		{
			get { return threadField.Name != null ? threadField.Name : "Thread-" + threadField.ManagedThreadId; }
			set
			{
				if (threadField.Name == null)
					threadField.Name = value;
			}
		}

		public ThreadPriority Priority
		{
			get { return threadField.Priority; }
			set { threadField.Priority = value; }
		}

		public void setPriority(ThreadPriority priority)
		{
			Priority = priority;
		}

		/// <summary>Java priorities: 1 (MIN) to 10 (MAX), 5 is normal.</summary>
		public void setPriority(int priority)
		{
			if (priority <= 2)
				Priority = ThreadPriority.Lowest;
			else if (priority <= 4)
				Priority = ThreadPriority.BelowNormal;
			else if (priority == 5)
				Priority = ThreadPriority.Normal;
			else if (priority <= 7)
				Priority = ThreadPriority.AboveNormal;
			else
				Priority = ThreadPriority.Highest;
		}

		/// <summary>
		/// The ThreadClass running the calling code. A thread that was not started through a
		/// ThreadClass (the UI thread, a pool thread) gets one wrapping it on its first call.
		/// </summary>
		public static ThreadClass Current()
		{
			if (s_current == null)
			{
				ThreadClass current = new ThreadClass();
				current.threadField = Thread.CurrentThread;
				s_current = current;
			}
			return s_current;
		}
	}

	/// <summary>Reinterprets unsigned bytes as the signed bytes Java uses (the same bits).</summary>
	public static byte[] ToSByteArray(byte[] byteArray)
	{
		return byteArray;
	}

	/// <summary>The bytes of a string, one per character (Java's getBytes for ASCII text).</summary>
	public static byte[] ToByteArray(string sourceString)
	{
		if (sourceString == null)
			return null;
		byte[] byteArray = new byte[sourceString.Length];
		for (int index = 0; index < sourceString.Length; index++)
			byteArray[index] = (byte)sourceString[index];
		return byteArray;
	}

	public static long Identity(long literal)
	{
		return literal;
	}

	/// <summary>Java's unsigned right shift (&gt;&gt;&gt;).</summary>
	public static int URShift(int number, int bits)
	{
		if (number >= 0)
			return number >> bits;
		else
			return (number >> bits) + (2 << ~bits);
	}

	/// <summary>Java's Random.nextLong: a random value over the whole long range.</summary>
	public static long NextLong(Random random)
	{
		byte[] bytes = new byte[8];
		random.NextBytes(bytes);
		return BitConverter.ToInt64(bytes, 0);
	}
}

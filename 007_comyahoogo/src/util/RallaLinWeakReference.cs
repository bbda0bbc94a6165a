namespace com.yahoo.go.util
{

	/// <summary>
	/// <p>
	/// An instance of this object can be used the same way as <seealso cref="javaNet.lang.Reference.WeakReference"/> to store volatile object in
	/// memory.
	/// This object will use the <seealso cref="javaNet.lang.Reference.WeakReference"/> unless the platform workaround is enabled.
	/// In that case this object keeps a direct reference to the wrapped object instead.
	/// </summary>
	/// <seealso cref= javaNet.lang.Reference.WeakReference </seealso>
	public class RallaLinWeakReference
	{
		/// <summary>
		/// Direct reference to the object, used when the weak reference workaround is enabled.
		/// </summary>
		internal object m_reference;

		/// <summary>
		/// Use the <seealso cref="javaNet.lang.Reference.WeakReference"/> class unless the workaround is enabled.
		/// </summary>
		internal javaNet.lang.Reference.WeakReference m_weak;

		/// <summary>
		/// Remember if we saved this object in the weak reference.
		/// </summary>
		internal bool m_savedInWeakReference = true;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="obj">
		///            , that should be wrapped by the <seealso cref="javaNet.lang.Reference.WeakReference"/> class unless the
		///            workaround is enabled. Otherwise this object will just remember the wrapped object. </param>
		public RallaLinWeakReference(object obj)
		{
			// The weak reference approach is working fine for all our platforms but On the NET platform we saw now and then a
			// nullpointer exception and general freeze up of the app. We think the reason for this was that a weak object reference
			// was accessed to get the current value although the garbage collector had already gone ahead and finalized the object on its
			// own thread.
			if (PhoneConstants.WeakReferenceWorkaround)
			{
				m_reference = obj;
				// m_weak stays null here, which get relies on this flag to avoid dereferencing.
				m_savedInWeakReference = false;
			}
			else
			{
				m_weak = new javaNet.lang.Reference.WeakReference(obj);
			}
		}

		/// <summary>
		/// Retrieves the object that this reference is pointing to. If the workaround is enabled and the object is still held by the
		/// weak reference, the object is moved to a direct reference and the weak reference is dropped. </summary>
		/// <returns> Contained object </returns>
		public virtual object get()
		{
			object r = null;

			if (PhoneConstants.WeakReferenceWorkaround)
			{
				// The flag is read on every call, so it may change after construction; an instance
				// built with the flag off still holds its object weakly and is migrated here on
				// first access.
				if (m_savedInWeakReference)
				{
					// If the collector has already cleared the object, null is stored and returned
					// from now on.
					m_reference = m_weak.get();
					// also remove the weak reference to avoid GC try later on
					m_weak = null;
					// Clearing the flag makes the migration happen at most once; later calls never
					// touch the dropped weak reference.
					m_savedInWeakReference = false;
				}
				r = m_reference;
			}
			else if (m_weak != null)
			{
				r = m_weak.get();
			}

			return r;
		}
	}

}

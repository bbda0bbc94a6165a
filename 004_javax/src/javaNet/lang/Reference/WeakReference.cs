namespace javaNet.lang.Reference
{
    /// <summary>
    /// Java's WeakReference: get gives the object, or null once it has been collected.
    /// </summary>
    public class WeakReference
    {
        private global::System.WeakReference _ref;

        public WeakReference(object referent)
        {
            _ref = new global::System.WeakReference(referent);
        }

        public object get()
        {
            return _ref.Target;
        }
    }
}

/*
 * Java-style enumeration interface that pairs a has-more test with fetching the next element.
 */
namespace javaNet.util
{
    public interface Enumeration
    {
        bool hasMoreElements();
        System.Object nextElement();
    }
}

/*
 * Holds an app's name, filename and parameter string. Equality, ordering and hashing all use the
 * name alone, so two Apps with the same name but different files count as equal, and a sorted list
 * orders them by name.
 */
using System;

namespace HBSetup
{
    class App : IEquatable<App>, IComparable<App>
    {
        public string name;
        public string filename;
        public string param;

        public App(String name, String filename, string param)
        {
            this.name = name;
            this.filename = filename;
            this.param = param;
        }

        public override string ToString()
        {
            return name;
        }
        public override bool Equals(object item)
        {
            return this.name.Equals(((App)item).name);
        }
        /// <summary>
        /// Lets an App be matched directly against a plain name string.
        /// </summary>
        public bool Equals(string item)
        {
            return name.Equals(item);
        }
        public bool Equals(App item)
        {
            return this.name.Equals(item.name);
        }
        public int CompareTo(App item)
        {
            return name.CompareTo(item.name);
        }
        public int CompareTo(object item)
        {
            return name.CompareTo(((App)item).name);
        }
        /// <summary>
        /// Hashes the name only, matching Equals, so hash-based lookups agree with equality.
        /// </summary>
        public override int GetHashCode()
        {
            return name.GetHashCode();
        }
    }
}

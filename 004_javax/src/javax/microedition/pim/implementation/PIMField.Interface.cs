namespace javax.microedition.pim.implementation
{
    /// <summary>
    /// A contact field that may hold several values, each with its own attributes, addressed by
    /// index.
    /// </summary>
    internal interface PIMField
    {
        void addValue(int attributes, object value);

        object getValue(int index);

        void setValue(int attributes, object value, int index);

        int getAttributes(int index);

        bool containsData();

        int getValueCount();

        void removeValue(int index);

        /// <summary>
        /// True when the field holds a single value rather than a list.
        /// </summary>
        bool isScalar();

        PIMField clone();
    }
}

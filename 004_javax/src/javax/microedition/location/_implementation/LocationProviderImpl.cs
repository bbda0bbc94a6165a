using System;

namespace javax.microedition.location._implementation
{
    /// <summary>
    /// Chooses the provider for a criteria. There is no GPS device to read, so no provider meets
    /// any criteria and the answer is null, as JSR-179 defines it.
    /// </summary>
    internal class LocationProviderImpl
    {
        public static LocationProvider getInstanceImpl(Criteria criteria)
        {
            return null;
        }
    }
}

/*
 * Location provider callbacks for detection, valid or invalid location updates, and state changes.
 */
using System;


namespace com.yahoo.maps
{
    public interface ProviderListener
    {
        void providerDetected();
        void validLocationUpdated(LocationData ld);
        void invaildLocationUpdated();
        void stateChanged(String State);
    }
}

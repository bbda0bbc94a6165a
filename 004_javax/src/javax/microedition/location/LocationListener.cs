/*
 * Callback for location updates and provider state changes, each naming its LocationProvider.
 */
namespace javax.microedition.location
{
    public interface LocationListener
    {
        void locationUpdated(LocationProvider provider, Location location);

        void providerStateChanged(LocationProvider provider, int newState);
    }
}

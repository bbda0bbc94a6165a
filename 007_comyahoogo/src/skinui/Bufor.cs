/*
 * Static pass-throughs to the shared Provider179.getInstance() object, so callers reach it without
 * holding the instance. Each method forwards its argument and return value unchanged, except
 * needRemoveAttachGpsCommand, which combines the attachment state with LocalManager's automatic
 * GPS setting.
 */
#nullable enable

namespace com.yahoo.go.skinui {
    public class Bufor {
        
        /// <summary>
        /// Returns true when a device is attached. When none is attached, it returns true only if
        /// the automatic GPS state is off.
        /// </summary>
        public static bool needRemoveAttachGpsCommand() {
            if(!com.yahoo.maps.Provider179.getInstance().IsDeviceAttached()) {
                return !com.yahoo.go.app.LocalManager.IsAutomaticGPSState();
            }
            return true;
        }
        
        public static void deregister(com.yahoo.maps.ProviderListener pl) {
            com.yahoo.maps.Provider179.getInstance().deregister(pl);
        }
        
        public static bool init(com.yahoo.maps.ProviderListener pl) {
            return com.yahoo.maps.Provider179.getInstance().init(pl);
        }
        
        public static bool IsDeviceAttached() {
            return com.yahoo.maps.Provider179.getInstance().IsDeviceAttached();
        }
        
        public static float getAccuracy() {
            return com.yahoo.maps.Provider179.getInstance().getAccuracy();
        }
        
        public static void Stop() {
            com.yahoo.maps.Provider179.getInstance().Stop();
        }
        
        public static void attachNewLinster(com.yahoo.maps.ProviderListener pl) {
            com.yahoo.maps.Provider179.getInstance().attachNewLinster(pl);
        }
        #pragma warning disable CS8618
        public Bufor(
        #pragma warning restore CS8618
        ) {
        }
    }
}

using com.yahoo.go.app;
using com.yahoo.maps.data;
using com.yahoo.go.app.util;
using com.yahoo.go.dataservice.location;
using java.util;
using com.yahoo.go.dataservice;
using javax.microedition.midlet;
using com.yahoo.go.runtime;
using com.yahoo.go.skinui.toast;
using com.yahoo.go.app.map;
using com.yahoo.go.core.log;
using com.yahoo.go.app.loc;
using com.yahoo.go.app.loc.manager;
using com.yahoo.go.app.loc.remote;
using com.yahoo.go.runtime.registry;

namespace com.yahoo.go.app
{
    public interface ImageLoader
    {
        /// <summary>
        /// Receives the holder whose image was requested, so one callback can serve many pending
        /// images.
        /// </summary>
        void loadImage_func(com.yahoo.go.skinui.ImageHolder loadImage);
    }
}

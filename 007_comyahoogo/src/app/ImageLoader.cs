/*
 * Contract for loading an image into a skin UI ImageHolder.
 */
using com.yahoo.go.app;
using javax.microedition.midlet;

namespace com.yahoo.go.app
{
    public interface ImageLoader
    {
        void loadImage_func(com.yahoo.go.skinui.ImageHolder loadImage);
    }
}

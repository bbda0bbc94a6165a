// Stand-in for the frame engine of the "rentador" ad player (com.yahoo.go.rentador.Act): the part
// of the class that animates an advert, runs its actions and renders its text elements. That
// engine and the ad server it talks to are not part of the first commit, so this plain stand-in
// plays no advert: the first frame ends the ad, actions do nothing, and a text element is a blank
// (transparent) buffer of the element's size. Compiled into 007_comyahoogo/RallaLinNet.csproj.
namespace com.yahoo.go.rentador
{
    public partial class Act
    {
        // No frame to show: the player stops at once (AdComponent then stops the ad animation).
        private static bool calculateFrame()
        {
            run_Renamed_Field = false;
            return false;
        }

        // No advert, so no element action to run.
        private static void handleAction()
        {
        }

        // A blank ARGB buffer of the size of the current element.
        private static int[] createTextFrameBuffer()
        {
            return new int[elementWidth[currentElementIndex] * elementHeight[currentElementIndex]];
        }
    }
}

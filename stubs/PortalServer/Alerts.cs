// Stand-in for the lost server of 007_comyahoogo: the alerts service (NotificationManager), sent
// along with envelopes once the device has cookies. No alert service is rebuilt: the answer carries
// no notification.
using com.yahoo.go.app.protocol;

namespace PortalServer
{
	public static class Alerts
	{
		[Api("alerts")]
		public static byte[] alerts(ServiceCall call)
		{
			return Wbxml.document(s => s.emptyTag(CodepageAll.T_ALL_RESPONSE));
		}
	}
}

// Stand-in for the lost server of 007_comyahoogo: the usage tracking service (DataTracking). No
// tracking is rebuilt: the batch is taken and answered OK.
namespace PortalServer
{
	public static class DataTrackingService
	{
		[Api("data_tracking")]
		public static byte[] dataTracking(ServiceCall call)
		{
			return null;
		}
	}
}

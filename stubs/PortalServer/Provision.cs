// Stand-in for the lost server of 007_comyahoogo: device provisioning (/dgw/provision, YHttp). No
// provisioning service is rebuilt: a device is told the push server's name (or, when it asks for
// an address, this machine's) and a configuration id made from its device id; no service is
// disabled and no device is moved to another host.
namespace PortalServer
{
	public static class Provision
	{
		[Path("/dgw/provision")]
		public static Reply provision(Request request)
		{
			string udp = request.param("udpserver") == "ip" ? "127.0.0.1" : "push.portal.example";
			string configId = "cfg" + Accounts.of(request.DeviceId).Crumb;
			return Reply.text("<config><udpserver>" + udp + "</udpserver><config_id>" + configId + "</config_id></config>\n");
		}
	}
}

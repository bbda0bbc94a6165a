// Stand-in for the lost server of 007_comyahoogo: device provisioning (/dgw/provision, YHttp). No
// provisioning service is rebuilt: a device is told the push server's name (or, when it asks for
// an address, this machine's) and a configuration id made from its device id; the services that
// data/disabled_services.txt lists for the account the device is signed in with are disabled (none
// by default), and an envelope that asks one of them is answered with the header x-ystatus 403
// (service disabled, Program.cs); no device is moved to another host.
using System;

namespace PortalServer
{
	public static class Provision
	{
		[Path("/dgw/provision")]
		public static Reply provision(Request request)
		{
			string udp = request.param("udpserver") == "ip" ? "127.0.0.1" : "push.portal.example";
			string configId = "cfg" + Accounts.of(request.DeviceId).Crumb;
			string disabled = disabledServices(Accounts.of(request.DeviceId).YId);
			return Reply.text("<config><udpserver>" + udp + "</udpserver><config_id>" + configId + "</config_id>" + (disabled != null ? "<disabled>" + disabled + "</disabled>" : "") + "</config>\n");
		}

		/// <summary>The services data/disabled_services.txt disables for the account (null: none).</summary>
		public static string disabledServices(string account)
		{
			string[] disabled = Data.records("disabled_services.txt").Find(r => r[0].Equals(account, StringComparison.OrdinalIgnoreCase) && r.Length > 1);
			return disabled == null ? null : disabled[1];
		}
	}
}

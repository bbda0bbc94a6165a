using System;

namespace com.yahoo.go.app
{
	/// <summary>Result codes of the requests, as the ticket listeners get them.</summary>
	public class RallaLinProtocol
	{
		public const int ERRCODE_NONE = Ticket.DONE;
	}
}

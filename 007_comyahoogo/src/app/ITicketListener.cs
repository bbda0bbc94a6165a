/*
 * Receives a returned Ticket along with an error code and a string.
 */
using System;

namespace com.yahoo.go.app
{
    public interface ITicketListener
    {
        void ticketReturned(Ticket ticket, int errorCode, String string_Renamed);
    }
}

/*
 * Message contract: a timestamp plus an address that can be read and set.
 */
using System;
using javaNet.util;

namespace javax.wireless.messaging
{
    public interface Message
    {
        Date getTimestamp();

        String getAddress();

        void setAddress(String addr);
    }
}

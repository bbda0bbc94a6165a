/*
 * Message whose payload is text, with a getter and a setter for it.
 */
using System;
namespace javax.wireless.messaging
{
    public interface TextMessage: Message
    {
		String getPayloadText();
		void setPayloadText(String data);
	}
}

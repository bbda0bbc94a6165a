// Stands in for Microsoft.WindowsMobile.PocketOutlook.SmsMessage (Windows Mobile 5 SDK): there
// is no phone here, so Send appends one line "SmsMessage.Send <to> <body>" to the file named by
// WINCE_LOG (when it is set), as the device stand-ins record what the device would act on.
using System;
using System.IO;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    public class SmsMessage
    {
        private string _to;
        private string _body;

        public SmsMessage(string to, string body)
        {
            _to = to;
            _body = body;
        }

        public void Send()
        {
            string log = Environment.GetEnvironmentVariable("WINCE_LOG");
            if (!string.IsNullOrEmpty(log))
                File.AppendAllText(log, "SmsMessage.Send " + _to + " " + _body + Environment.NewLine);
        }
    }
}

using com.yahoo.go.util;
using Xunit;

namespace RallaLinNet.Tests
{
    public class UtilTests
    {
        [Fact]
        public void Md5MatchesTheStandardDigests()
        {
            // the login hashes the password with it (Util.hashYahooPassword)
            Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", Util.calcMD5(""));
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Util.calcMD5("abc"));
            // 56 characters: the length no longer fits the first block
            Assert.Equal("3b0c8ac703f828b04c6c197006d17218", Util.calcMD5(new string('a', 56)));
        }

        [Fact]
        public void EachNewPageOfAWidgetIsTrackedOnceInItsBlock()
        {
            DataTracking.startup();
            // what earlier tests recorded goes out and is answered first
            var listener = new DataTracking();
            listener.ticketReturned(null, 0, null);
            listener.ticketReturned(DataTracking.getRequest(false), 0, null);
            DataTracking.newWidget("mail-test");
            DataTracking.newPage("mail-test", 1, null);
            DataTracking.newPage("mail-test", 2, null);
            // the same page again, with the same (no) content, adds nothing
            DataTracking.newPage("mail-test", 2, null);
            DataTracking.newPage("mail-test", 3, null);
            com.yahoo.go.app.Ticket sent = DataTracking.getRequest(false);
            listener.ticketReturned(sent, 0, null);
            string block = System.Text.Encoding.UTF8.GetString((byte[])sent.userdata).Split('\n')[1];
            Assert.Matches("^T;mail-test;P:1&[0-9]+,P:2&[0-9]+,P:3&[0-9]+$", block);
        }
    }
}

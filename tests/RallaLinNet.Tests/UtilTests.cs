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
    }
}

/*
 * Checks Java-style lang types: a String built from a StringBuffer and compared through equals
 * against both String and string, lowercase boolean text in StringBuffer, and signed parsing with
 * a radix in Integer and Long.
 */
using System;
using Xunit;
using JString = javaNet.lang.String;
using javaNet.lang;

namespace JavaXNet10.Tests
{
	public class LangTests
	{
		[Fact]
		public void StringsCompareAndBuildAsInJava()
		{
			JString s = new JString(new StringBuffer("abc"));
			Assert.Equal("abc", (string)s);
			Assert.True(s.equals(new JString("abc")));
			Assert.True(s.equals("abc"));
			Assert.False(s.equals(new JString("abd")));
		}

		[Fact]
		public void BooleansAreWrittenInLowercase()
		{
			StringBuffer sb = new StringBuffer();
			// append gives "truefalse", then insert at 0 puts "false" in front, giving
			// "falsetruefalse".
			sb.append(true).append((object)javaNet.lang.Boolean.FALSE).insert(0, false);
			Assert.Equal("falsetruefalse", sb.ToString());
		}

		[Fact]
		public void NumbersParseWithSignAndRadix()
		{
			// "-ff" in base 16 is -255 and "-10" in base 2 is -2. A null string raises
			// FormatException.
			Assert.Equal(-255, Integer.parseInt("-ff", 16));
			Assert.Equal(-2L, Long.parseLong("-10", 2));
			Assert.Throws<FormatException>(() => Integer.parseInt(null, 10));
		}
	}
}

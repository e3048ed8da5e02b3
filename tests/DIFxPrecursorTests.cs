using System.Reflection;
using Norremex.Cerberus.CMR;
using Xunit;

namespace Norremex.Tests
{
    public class DIFxPrecursorTests
    {
        private static string QuoteArgument(string arg)
        {
            MethodInfo method = typeof(DIFxPrecursor).GetMethod("QuoteArgument", BindingFlags.NonPublic | BindingFlags.Static);
            return (string)method.Invoke(null, new object[] { arg });
        }

        [Theory]
        [InlineData(@"/q", @"/q")]
        [InlineData(@"C:\Program Files\drv", @"""C:\Program Files\drv""")]
        [InlineData(@"say ""hi""", @"""say \""hi\""""")]
        [InlineData(@"C:\my dir\", @"""C:\my dir\\""")]
        public void ArgumentIsQuotedForTheCommandLine(string arg, string quoted)
        {
            Assert.Equal(quoted, QuoteArgument(arg));
        }
    }
}

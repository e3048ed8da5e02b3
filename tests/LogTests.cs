using System;
using Xunit;

// Log writes the console's colour, which every logging test shares.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Norremex.Tests
{
    public class LogTests
    {
        [Fact]
        public void ConsoleColourIsRestoredAfterAMessage()
        {
            Console.ForegroundColor = ConsoleColor.Gray;

            Log.ToConsole(LogMsgType.Error, "message");

            Assert.Equal(ConsoleColor.Gray, Console.ForegroundColor);
        }
    }
}

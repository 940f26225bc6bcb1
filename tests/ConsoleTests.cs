// The debug console: typed lines run the commands and variables the game registers, and the answers go to
// the log.
using UnityEngine;
using Xunit;

public class ConsoleTests : PlayerLoopTest
{
    [Fact]
    public void TypedCommandsAnswerInTheLog()
    {
        BootToFrontEnd();
        using (var log = new LogCapture())
        {
            SmartConsole.ExecuteLine("deviceid");
            Assert.True(log.Has("Device ID: [" + SystemInfo.deviceUniqueIdentifier + "]"));
            SmartConsole.ExecuteLine("server");
            Assert.True(log.Has("Server: GAMESPARKS_SERVER_DEVELOP"));
            SmartConsole.ExecuteLine("log"); // registered with an empty handler: known, and no answer
            Assert.False(log.Has("Unknown command or variable"));
        }
    }
}

// Stand-in for the game's own HTTP server: its clock, which a host or a test may set apart from this machine's.
using System;

public partial class GameServer
{
    // How far the server's clock runs ahead of this machine's (the server time it hands out, the reward tournament's hours).
    public TimeSpan ClockOffset;

    public DateTime Now { get { return DateTime.UtcNow + ClockOffset; } }
}

/// <summary>
/// Six top-level game modes, numbered 0 to 5 in declaration order.
/// </summary>
public enum GameMode
{
    Classic, Career, KnockOut, FriendPlay, RealtimeNetwork, MiniGame
}

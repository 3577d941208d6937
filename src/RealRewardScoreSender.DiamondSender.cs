/// <summary>
/// An empty class. RealRewardScoreSender keeps one static instance of it, created once.
/// </summary>
public class DiamondSender
{
}

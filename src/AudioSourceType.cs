/// <summary>
/// Tells sound effects apart from music, numbered 0 and 1 in declaration order.
/// </summary>
public enum AudioSourceType
{
	Sound,
	Music
}

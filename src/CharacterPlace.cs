/// <summary>
/// Three named character positions, numbered 0 to 2 in declaration order.
/// </summary>
public enum CharacterPlace
{
	CharacterRR,
	CharacterRL,
	CharacterFR,
}

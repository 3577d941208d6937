/// <summary>
/// Implementers provide OnSpawn, a parameterless hook with no return value.
/// </summary>
public interface IPool {
	void OnSpawn();
}

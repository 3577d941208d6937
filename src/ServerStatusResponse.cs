/// <summary>
/// Server reply flags; Successful only when ok is 1 and error is 0.
/// </summary>
public class ServerStatusResponse
{
    public int ok;
    public int error;

    public bool Successful
    {
        get
        {
            return ok == 1 && error == 0;
        }
    }
}

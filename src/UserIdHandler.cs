/// <summary>
/// The reply of "Highwayracerusers/getUserId": the server's id of this player.
/// </summary>
public class UserIdHandler
{
    public class Response
    {
        public long userId;
    }
}

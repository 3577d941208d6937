// Stand-in for the ootii message dispatcher's namespace (com.ootii.Messages): the scripts import it and send no message through it.
namespace com.ootii.Messages
{
    public static class MessageDispatcher
    {
    }
}

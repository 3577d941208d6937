// Stand-in for the IranApps billing SDK's InAppError: the error a store reply carries.
namespace SimpleJSON
{
    public class InAppError
    {
        private string _message;

        public static InAppError Create(JSONNode node)
        {
            return new InAppError { _message = node };
        }
    }
}

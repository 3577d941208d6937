// Stand-in for the Fabric Answers SDK's AnswersEventInstanceJavaObject: the Java event object handed to Answers.
namespace Fabric.Answers.Internal
{
    class AnswersEventInstanceJavaObject
    {
        public UnityEngine.AndroidJavaObject javaObject;
    }
}

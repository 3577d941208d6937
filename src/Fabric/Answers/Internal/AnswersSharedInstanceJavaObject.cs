/*
 * Wraps the Java Answers singleton, obtained through Unity's Android bridge, and forwards events
 * to it.
 */
namespace Fabric.Answers.Internal
{
	class AnswersSharedInstanceJavaObject
	{
		UnityEngine.AndroidJavaObject javaObject;

		public AnswersSharedInstanceJavaObject()
		{
			var klass = new UnityEngine.AndroidJavaClass("com.crashlytics.android.answers.Answers");
			javaObject = klass.CallStatic<UnityEngine.AndroidJavaObject>("getInstance");
		}

		public void Log(string methodName, AnswersEventInstanceJavaObject eventInstance)
		{
			// Calls the named Java method with the event's underlying Java object as its only
			// argument.
			javaObject.Call(methodName, eventInstance.javaObject);
		}
	}
}

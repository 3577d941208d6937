// Stand-in for Fabric's Java Answers class (com.crashlytics.android.answers.Answers): the shared instance, which sends nothing.
namespace com.crashlytics.android.answers
{
    public class Answers
    {
        static readonly Answers instance = new Answers();

        public static Answers getInstance() { return instance; }
    }
}

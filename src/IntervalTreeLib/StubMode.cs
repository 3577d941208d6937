/*
 * Three modes, Contains, ContainsStart and ContainsStartThenEnd, numbered 0 to 2.
 */
namespace IntervalTreeLib
{
    public enum StubMode
    {
        Contains, ContainsStart, ContainsStartThenEnd
    }
}

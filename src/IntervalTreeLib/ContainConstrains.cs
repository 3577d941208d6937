/*
 * Four inclusion options: None, IncludeStart, IncludeEnd, or IncludeStartAndEnd.
 */
namespace IntervalTreeLib
{
    public enum ContainConstrains
    {
        None, IncludeStart, IncludeEnd, IncludeStartAndEnd
    }
}

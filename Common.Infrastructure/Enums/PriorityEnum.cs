/*
 * Priority levels of 100, 200 and 300, where High has the smallest number.
 */
namespace Common.Infrastructure.Enums
{
    public enum PriorityEnum
    {
        HighPriority = 100,
        CommonPriority = 200,
        LowPriority = 300,
    }
}

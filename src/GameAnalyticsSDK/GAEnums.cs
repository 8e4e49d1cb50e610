/*
 * Enums passed to analytics calls for severity, gender, platform, progression and resource flow;
 * most reserve 0 for Undefined or None.
 */
namespace GameAnalyticsSDK
{
    public enum GAErrorSeverity
    {
        Undefined = 0,
        Debug = 1,
        Info = 2,
        Warning = 3,
        Error = 4,
        Critical = 5
    }

    public enum GAGender
    {
        Undefined = 0,
        male = 1,
        female = 2
    }

    public enum GAPlatform
    {
        None = 0,
        iOS = 1,
        Android = 2
    }

    /// <summary>
    /// Here iOS is 0, not 1 as in GAPlatform, so casting a value from one enum to the other shifts
    /// it.
    /// </summary>
    public enum GAPlatformSignUp
    {
        iOS = 0,
        Android = 1
    }

    public enum GAProgressionStatus
    {
        Undefined = 0,
        Start = 1,
        Complete = 2,
        Fail = 3
    }

    public enum GAResourceFlowType
    {
        Undefined = 0,
        Source = 1,
        Sink = 2
    }
}

/*
 * Enum with two values: 0 for BaseClass, which is also the default, and 1 for SubClass.
 */
namespace DustinHorne.Json.Examples
{
    public enum JNObjectType
    {
        BaseClass = 0,
        SubClass = 1
    }
}

/*
 * Tags traffic records; AccessFailure is 0, so an unset type reads as a failure.
 */
namespace NetMsg
{
    public enum TrafficRecordType
    {
        AccessFailure = 0,
        Sended = 1,
        Recved = 2,
    }
}

/*
 * Three int-backed enums for time-sync fields, valued from zero in declared order, so Client is 2.
 */
namespace TimeSync
{
    public enum _Stratum: int  // nominal 8 bits
    {
        Unspecified = 0, PrimaryReference, SecondaryReference, Reserved
    }
    public enum _LeapIndicator: int // os 2 bits
    {
        NoWarning = 0, LastMinute61, LastMinute59, Alarm
    }
    public enum _Mode: int // 3 bits
    {
        SymmetricActive = 0, SymmetricPassive, Client, Server, Broadcast, Unknown
    }
}

public enum WorldEventType
{
    Hurricane,
    BigEvent,
    Airshow,
    Stranded
}

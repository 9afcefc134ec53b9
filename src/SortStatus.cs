/// <summary>
/// Off and Normal are one state: a column that is not sorted.
/// </summary>
public enum SortStatus
{
    Off = 0,
    Normal = Off,
    Ascending = 1,
    Descending = 2
}

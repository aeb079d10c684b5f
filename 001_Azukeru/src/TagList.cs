/// <summary>
/// Value holder pairing a tag name with its use time, both strings.
/// </summary>
struct TagList
{
    public string tagName;
    public string useTime;
}

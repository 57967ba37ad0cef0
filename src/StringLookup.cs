/// <summary>
/// Texts stored by id. The texts themselves are not kept here: each id gives a stable
/// placeholder, so code that needs only a distinct name or separator still runs.
/// </summary>
public static class StringLookup
{
    public static string Get(int id) => "s" + id;
}

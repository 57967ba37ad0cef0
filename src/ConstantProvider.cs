/// <summary>
/// Constants stored by id. The values themselves are not kept here: each id gives itself back as
/// a stable placeholder.
/// </summary>
public static class ConstantProvider
{
    public static int Get(int id) => id;
}

/// <summary>
/// Holds two settable strings, both null until set.
/// </summary>
internal class TextPair
{
  public string First { get; set; }

  public string Second { get; set; }
}

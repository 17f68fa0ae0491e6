/// <summary>
/// The code passes some of its own string literals through here. They are not decoded: each is
/// returned as it is, so a template replacement keyed by one finds nothing.
/// </summary>
internal static class StringDecoder
{
	internal static string Decode(string text)
	{
		return text;
	}

	internal static string a(string text)
	{
		return text;
	}
}

public static class IArrayExtension
{
	/// <summary>
	/// Puts the elements of array in a random order, in place (Fisher-Yates).
	/// </summary>
	public static void Shuffle<T>(this T[] array)
	{
		IListExtension.Shuffle<T>(array);
	}
}

using System.Security.Cryptography;
using System.Collections.Generic;
 
/// <summary>
/// Provides static and generic methods for manipulating lists of items
/// </summary>
public static class ListExtension 
{
	/// <summary>
	/// Shuffle the specified list.
	/// </summary>
	/// <param name="list">List.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static void Shuffle<T>(this List<T> list) 
	{
		RNGCryptoServiceProvider provider = new RNGCryptoServiceProvider();
		// Fisher-Yates shuffle. Lists of 0 or 1 items are left as they are.
		int n = list.Count;
		
		while (n > 1)
		{
			byte[] box = new byte[4];
			// Rejecting high values keeps % n unbiased. For n = 10, only values below 4294967290 are kept.
			do provider.GetBytes(box);
			while (!(System.BitConverter.ToUInt32(box, 0) < n * (uint.MaxValue / n)));
			
			int k = (int)(System.BitConverter.ToUInt32(box, 0) % n);
			n--;
			
			T value = list[k];
			list[k] = list[n];
			list[n] = value;
		}
	}
}

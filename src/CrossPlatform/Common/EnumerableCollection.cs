using System.Collections.ObjectModel;

namespace DYMO.CrossPlatform.Common
{
	/// <summary>
	/// A list of items, kept in the order they were added.
	/// </summary>
	public class EnumerableCollection<T> : Collection<T>
	{
	}
}

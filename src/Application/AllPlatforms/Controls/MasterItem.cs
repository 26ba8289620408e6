using System.Collections;
using System.Windows.Input;

namespace DYMO.Application.AllPlatforms.Controls
{
	/// <summary>
	/// A row of the master list of a master-detail selector: a category with its detail items,
	/// or, when it has a Command, a row that acts as a button.
	/// </summary>
	public class MasterItem
	{
		public MasterItem()
		{
			IsEnabled = true;
		}

		public string Name { get; set; }

		public bool IsEnabled { get; set; }

		public ICommand Command { get; set; }

		public object CommandParameter { get; set; }

		public IEnumerable Items { get; set; }
	}
}

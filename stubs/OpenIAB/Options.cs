// Stand-in for the OpenIAB billing plugin's init options: the store keys Billing sets.
using System.Collections.Generic;

namespace OnePF
{
	public class Options
	{
		public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
	}
}

/*
 * Starts the program with a new HSKCards form as its main window.
 */
using System.Windows.Forms;

namespace HSKCards
{
	static class Program
	{
		static void Main()
		{
			Application.Run(new HSKCards());
		}
	}
}

/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
using System.Windows.Forms;

namespace ZALNERO.AUD.AUDCommon
{
	public class Shortcuts {
		public Shortcuts() {
		}
	}
}

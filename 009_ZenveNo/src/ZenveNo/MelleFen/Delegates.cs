/*
 * Declares delegate types for chart mouse clicks, idle and update notifications.
 */
using System.Windows.Forms;

namespace ZenveNo.MelleFen
{
    public delegate void ChartMouseClickedDelegate(object sender, MouseEventArgs e);

    public delegate void GraphIdleDelegate();

    public delegate void ChartUpdatedEvent();
}

/*
 * Declares a TabControl subclass that adds and changes no member, so it behaves as TabControl
 * does.
 */
using System.Windows.Forms;

namespace VelnoVik
{
    public class TabControlExtender : TabControl
    {
    }
}

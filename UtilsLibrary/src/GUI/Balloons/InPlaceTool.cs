/*
 * Subclasses NativeWindow without changing its behaviour: every window message goes straight to
 * the base handler.
 */
using System.Windows.Forms;

namespace UtilsLibrary.GUI.Balloons
{
    internal class InPlaceTool : NativeWindow
    {
        public InPlaceTool()
        {
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
        }
    }
}

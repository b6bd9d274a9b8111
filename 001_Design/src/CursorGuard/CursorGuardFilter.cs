using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace CursorGuard
{
    /// <summary>
    /// Sends the mouse wheel messages to the guarded control while the cursor is over it,
    /// even when another control has the focus.
    /// </summary>
    internal class CursorGuardFilter : IMessageFilter
    {
        private const int WM_MOUSEWHEEL = 0x020A;

        private static readonly MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);

        private readonly Control guarded;

        public CursorGuardFilter(Control guarded)
        {
            this.guarded = guarded;
        }

        public bool PreFilterMessage(ref Message m)
        {
            // Messages already aimed at the guarded control are left alone. The handle check comes
            // first, since reading Handle before the handle exists would create it.
            if (m.Msg != WM_MOUSEWHEEL || guarded.IsDisposed || !guarded.IsHandleCreated || m.HWnd == guarded.Handle)
                return false;

            Point cursor = guarded.PointToClient(Cursor.Position);
            // The guarded client area cut to its parent's client area, so a partly hidden control
            // takes the wheel only over its shown part.
            Rectangle visible = guarded.Parent != null ? guarded.RectangleToClient(guarded.Parent.RectangleToScreen(guarded.Parent.ClientRectangle)) : guarded.ClientRectangle;
            visible.Intersect(guarded.ClientRectangle);
            if (!visible.Contains(cursor))
                return false;

            // The wheel message's LParam holds screen coordinates, so it stays valid for the new
            // target.
            Message redirected = Message.Create(guarded.Handle, m.Msg, m.WParam, m.LParam);
            wndProc.Invoke(guarded, new object[] { redirected });
            // True drops the original message, so the focused control does not scroll as well.
            return true;
        }
    }
}

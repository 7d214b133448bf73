// Stand-in for the host's form helpers: written for this project, not the host's code.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Grasshopper.GUI
{
    public static class GH_WindowsFormUtil
    {
        /// <summary>
        /// Places a form so that its centre lies at the mouse cursor; with limitToScreen the form is
        /// kept inside the working area of the screen the cursor is on.
        /// </summary>
        public static void CenterFormOnCursor(Form form, bool limitToScreen)
        {
            if (form == null) return;
            Point cursor;
            try { cursor = Cursor.Position; }
            catch (Exception) { cursor = Point.Empty; }
            form.StartPosition = FormStartPosition.Manual;
            var location = new Point(cursor.X - form.Width / 2, cursor.Y - form.Height / 2);
            if (limitToScreen)
            {
                Rectangle area;
                try { area = Screen.FromPoint(cursor).WorkingArea; }
                catch (Exception) { area = Rectangle.Empty; }
                if (area.Width > 0 && area.Height > 0)
                {
                    location.X = Math.Max(area.Left, Math.Min(location.X, area.Right - form.Width));
                    location.Y = Math.Max(area.Top, Math.Min(location.Y, area.Bottom - form.Height));
                }
            }
            form.Location = location;
        }
    }
}

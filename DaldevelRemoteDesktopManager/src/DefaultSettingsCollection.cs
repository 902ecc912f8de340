/*
 * Raises OnDoubleClick from an AppKit collection view whenever a mouse press arrives with a click
 * count above one, after the base mouse handling has run.
 */
using System;
using AppKit;

namespace Daldevel.RemoteDesktopManager
{
    [global::Foundation.Register("DefaultSettingsCollection")]
    public class DefaultSettingsCollection : NSCollectionView
    {
        public DefaultSettingsCollection(IntPtr handle) : base(handle)
        {
        }

        public event EventHandler OnDoubleClick;

        public override void MouseDown(NSEvent theEvent)
        {
            base.MouseDown(theEvent);

            // ClickCount grows with each rapid successive click, so a triple click also raises the
            // event.
            if (theEvent.ClickCount > 1)
            {
                this.OnDoubleClick?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}

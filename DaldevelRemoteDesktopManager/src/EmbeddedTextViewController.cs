/*
 * Shows an attributed string in a scrollable text view inside an embedded connection view, with
 * editing turned off at construction. The constructor builds the view hierarchy, then sets two
 * key-value-observable properties. The text view is bound to these properties through Cocoa
 * bindings, so assigning either one later updates the shown text or its editability.
 */
using AppKit;
using Foundation;
using Client;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;

namespace Daldevel.RemoteDesktopManager
{
    public class EmbeddedTextViewController : BaseEmbeddedViewController
    {
        private bool _isEditable;
        private NSAttributedString _textAttributedString;

        public EmbeddedTextViewController(EmbeddedConnectionResult embeddedConnectionResult, NSAttributedString text)
            : base(embeddedConnectionResult, null)
        {
            // Builds the view and its bindings before the properties are assigned below, so those
            // assignments reach the text view through the bindings.
            LoadView();

            TextAttributedString = text;
            IsEditable = false;
        }

        [Export("isEditable")]
        public bool IsEditable
        {
            get { return _isEditable; }
            set
            {
                // The change notifications around the store are what the bound text view observes;
                // without them it would keep showing a stale value.
                WillChangeValue("isEditable");
                _isEditable = value;
                DidChangeValue("isEditable");
            }
        }

        [Export("textAttributedString")]
        public NSAttributedString TextAttributedString
        {
            get { return _textAttributedString; }
            set
            {
                WillChangeValue("textAttributedString");
                _textAttributedString = value;
                DidChangeValue("textAttributedString");
            }
        }

        public override void LoadView()
        {
            View = new BaseView();

            // The scroll view and the text view both start at the base view's frame and resize
            // with it.
            var scrollview = new NSScrollView()
            {
                Frame = View.Frame,
                AutoresizingMask = NSViewResizingMask.HeightSizable| NSViewResizingMask.WidthSizable,
                HasVerticalScroller = true
            };
            var nsTextView = new NSTextView()
            {
                Frame = View.Frame ,
                AutoresizingMask = NSViewResizingMask.HeightSizable | NSViewResizingMask.WidthSizable
            };

            // These key paths must match the Export names on the properties above, or the bindings
            // find nothing to observe.
            nsTextView.Bind("attributedString".ToNSString(), this,"textAttributedString",new NSDictionary());
            nsTextView.Bind("editable".ToNSString(), this,"isEditable",new NSDictionary());
            scrollview.DocumentView = nsTextView;
            View.AddSubview(scrollview);
        }
    }
}

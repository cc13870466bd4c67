// Stand-in for Xamarin.Forms.Platform.Android's entry renderer and FormsEditText: the text screen makes no native views, so a renderer has no control until one is given.
using System;
using AContext = Android.Content.Context;

namespace Xamarin.Forms.Platform.Android
{
    public abstract class ViewRenderer<TView, TNativeView> : global::Android.Views.View where TView : View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer() : base(global::Android.App.Application.Context)
        {
        }

        public TNativeView Control { get; }
    }

    public class EntryRenderer : ViewRenderer<Entry, FormsEditText>
    {
        [Obsolete("This constructor is obsolete as of version 2.5. Please use EntryRenderer(Context) instead.")]
        public EntryRenderer()
        {
        }
    }

    public class FormsEditTextBase : global::Android.Widget.EditText
    {
        public FormsEditTextBase(AContext context) : base(context)
        {
        }
    }

    public class FormsEditText : FormsEditTextBase
    {
        public FormsEditText(AContext context) : base(context)
        {
        }
    }
}

// Stand-in for the Expander of Xamarin.Forms 4.x, which Forms 5 dropped: its content, shown while expanded.
using System;

namespace Xamarin.Forms
{
    public class ExpandedChangedEventArgs : EventArgs
    {
        public ExpandedChangedEventArgs(bool isExpanded)
        {
            IsExpanded = isExpanded;
        }

        public bool IsExpanded { get; }
    }

    /// <summary>
    /// This has no Header and no tap handling, so IsExpanded changes only when code sets it; the
    /// Forms Expander toggles it when its Header is tapped.
    /// </summary>
    [ContentProperty(nameof(Content))]
    public class Expander : StackLayout
    {
        public static readonly BindableProperty IsExpandedProperty = BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(Expander), false,
            propertyChanged: (b, o, n) => ((Expander)b).OnIsExpandedChanged((bool)n));

        private View content;

        public event EventHandler<ExpandedChangedEventArgs> ExpandedChanged;

        public bool IsExpanded { get => (bool)GetValue(IsExpandedProperty); set => SetValue(IsExpandedProperty, value); }

        public View Content
        {
            get => content;
            set
            {
                if (content != null)
                {
                    Children.Remove(content);
                }
                content = value;
                if (value != null)
                {
                    value.IsVisible = IsExpanded;
                    Children.Add(value);
                }
            }
        }

        private void OnIsExpandedChanged(bool isExpanded)
        {
            if (content != null)
            {
                content.IsVisible = isExpanded;
            }
            ExpandedChanged?.Invoke(this, new ExpandedChangedEventArgs(isExpanded));
        }
    }
}

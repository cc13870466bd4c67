// Stand-in for Syncfusion.XForms.Buttons (Syncfusion.Buttons.XForms): Forms views that show their text and react to a tap.
using System;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public class SfButton : ContentView
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(SfButton), null);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(SfButton), Color.Default);
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(SfButton), 14d);
        public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(SfButton), FontAttributes.None);
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(SfButton), null);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(SfButton), null);

        public SfButton()
        {
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { if (IsEnabled) OnTapped(); }) });
        }

        public event EventHandler Clicked;

        /// <summary>
        /// Text, TextColor, FontSize and FontAttributes are stored, but no label is built from
        /// them, so the button shows only whatever is set as its Content, unlike Syncfusion, which
        /// draws its Text.
        /// </summary>
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        /// <summary>
        /// CornerRadius, BorderColor, BorderWidth and the text alignments are stored only and
        /// change nothing on screen, unlike Syncfusion, which draws them.
        /// </summary>
        public Thickness CornerRadius { get; set; }
        public Color BorderColor { get; set; }
        public double BorderWidth { get; set; }
        public TextAlignment HorizontalTextAlignment { get; set; }
        public TextAlignment VerticalTextAlignment { get; set; }

        protected virtual void OnTapped()
        {
            Clicked?.Invoke(this, EventArgs.Empty);
            if (Command != null && Command.CanExecute(CommandParameter))
            {
                Command.Execute(CommandParameter);
            }
        }
    }

    public class StateChangedEventArgs : EventArgs
    {
        public bool? IsChecked { get; internal set; }
    }

    public class ToggleButton : SfButton
    {
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool?), typeof(ToggleButton), false,
            propertyChanged: (b, o, n) => ((ToggleButton)b).StateChanged?.Invoke(b, new StateChangedEventArgs { IsChecked = (bool?)n }));

        public event EventHandler<StateChangedEventArgs> StateChanged;

        public bool? IsChecked { get => (bool?)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }

        protected override void OnTapped()
        {
            IsChecked = IsChecked != true;
            base.OnTapped();
        }
    }

    public class SfCheckBox : ToggleButton
    {
        /// <summary>
        /// The check colors are stored only, and no box or tick is drawn.
        /// </summary>
        public Color CheckedColor { get; set; }
        public Color UncheckedColor { get; set; }
        public Color TickColor { get; set; }
        public new double CornerRadius { get; set; }
    }

    public class SfRadioButton : SfCheckBox
    {
        protected override void OnTapped()
        {
            if (IsChecked == true)
            {
                return;
            }
            base.OnTapped();
        }
    }

    public class SfRadioGroup : StackLayout
    {
        public int SelectedIndex
        {
            get => Children.IndexOf(Children.OfType<SfRadioButton>().FirstOrDefault(r => r.IsChecked == true));
            set { if (value >= 0 && value < Children.Count && Children[value] is SfRadioButton radio) radio.IsChecked = true; }
        }

        protected override void OnChildAdded(Element child)
        {
            base.OnChildAdded(child);
            if (child is SfRadioButton radio)
            {
                radio.StateChanged += (s, e) =>
                {
                    if (e.IsChecked == true)
                    {
                        foreach (var other in Children.OfType<SfRadioButton>().Where(r => r != radio))
                        {
                            other.IsChecked = false;
                        }
                    }
                };
            }
        }
    }
}

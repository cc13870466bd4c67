// Stand-in for Syncfusion.XForms.TextInputLayout (Syncfusion.Core.XForms): the hint, the input view, then the error or helper text.
using Xamarin.Forms;

namespace Syncfusion.XForms.TextInputLayout
{
    public enum ContainerType
    {
        Filled
    }

    [ContentProperty(nameof(InputView))]
    public class SfTextInputLayout : StackLayout
    {
        public static readonly BindableProperty HasErrorProperty = BindableProperty.Create(nameof(HasError), typeof(bool), typeof(SfTextInputLayout), false, propertyChanged: (b, o, n) => ((SfTextInputLayout)b).ShowAssistiveText());
        public static readonly BindableProperty ErrorTextProperty = BindableProperty.Create(nameof(ErrorText), typeof(string), typeof(SfTextInputLayout), null, propertyChanged: (b, o, n) => ((SfTextInputLayout)b).ShowAssistiveText());

        private readonly Label hintLabel = new Label();
        private readonly Label assistiveLabel = new Label { IsVisible = false };
        private View inputView;
        private string helperText;

        public SfTextInputLayout()
        {
            Spacing = 0;
            Children.Add(hintLabel);
            Children.Add(assistiveLabel);
        }

        public string Hint { get => hintLabel.Text; set => hintLabel.Text = value; }
        public bool HasError { get => (bool)GetValue(HasErrorProperty); set => SetValue(HasErrorProperty, value); }
        public string ErrorText { get => (string)GetValue(ErrorTextProperty); set => SetValue(ErrorTextProperty, value); }
        public string HelperText { get => helperText; set { helperText = value; ShowAssistiveText(); } }
        /// <summary>
        /// ContainerType offers only Filled, unlike Syncfusion, which also has Outlined and None,
        /// and it and InputViewPadding are stored only: no container is drawn and the input is not
        /// padded.
        /// </summary>
        public ContainerType ContainerType { get; set; }
        public Thickness InputViewPadding { get; set; }

        public View InputView
        {
            get => inputView;
            set
            {
                if (inputView != null)
                {
                    Children.Remove(inputView);
                }
                inputView = value;
                if (value != null)
                {
                    Children.Insert(1, value);
                }
            }
        }

        private void ShowAssistiveText()
        {
            assistiveLabel.Text = HasError ? ErrorText : HelperText;
            assistiveLabel.IsVisible = !string.IsNullOrEmpty(assistiveLabel.Text);
        }
    }
}

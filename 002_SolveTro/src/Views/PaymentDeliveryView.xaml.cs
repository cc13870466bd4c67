using FormsControls.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentDeliveryView : ContentPage, IAnimationPage
    {
        public IPageAnimation PageAnimation { get; } = new EmptyPageAnimation();

        public PaymentDeliveryView()
        {
            InitializeComponent();
        }

        public void OnAnimationStarted(bool isPopAnimation)
        {
        }

        public void OnAnimationFinished(bool isPopAnimation)
        {
        }
    }
}

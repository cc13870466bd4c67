/*
 * Resource dictionary filled from its XAML by InitializeComponent, with SharedInstance holding one
 * instance for all callers to share.
 */
using Xamarin.Forms;


namespace SolveTro.Styles
{
    public partial class BoxViewStyles : ResourceDictionary
    {
        public BoxViewStyles()
        {
            this.InitializeComponent();
        }

        public static BoxViewStyles SharedInstance { get; } = new BoxViewStyles();
    }
}

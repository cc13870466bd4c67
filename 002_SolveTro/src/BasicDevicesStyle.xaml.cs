using Xamarin.Forms;

namespace SolveTro
{
    public partial class BasicDevicesStyle : ResourceDictionary
    {

        /// <summary>
        /// Built once, so every merge of SharedInstance adds this same dictionary.
        /// </summary>
        public static BasicDevicesStyle SharedInstance { get; } = new BasicDevicesStyle();

        public BasicDevicesStyle()
        {
            InitializeComponent();
        }
    }
}

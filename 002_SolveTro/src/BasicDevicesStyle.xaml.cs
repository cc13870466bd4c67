using System.Linq;
using Xamarin.Forms;

namespace SolveTro
{
    public partial class GeneralDevicesStyle : ResourceDictionary
    {

        /// <summary>
        /// Built once, so every merge of SharedInstance adds this same dictionary.
        /// </summary>
        public static GeneralDevicesStyle SharedInstance { get; } = new GeneralDevicesStyle();

        public GeneralDevicesStyle()
        {
            InitializeComponent();
            // Code reads these resources as plain double or Thickness, so each OnPlatform keeps
            // its value for the running platform.
            foreach (var key in Keys.ToList())
            {
                if (this[key] is OnPlatform<double> size)
                {
                    this[key] = (double)size;
                }
                else if (this[key] is OnPlatform<Thickness> thickness)
                {
                    this[key] = (Thickness)thickness;
                }
            }
        }
    }
}

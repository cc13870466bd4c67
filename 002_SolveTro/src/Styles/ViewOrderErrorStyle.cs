/*
 * Supplies the look of a Syncfusion SfDataGrid by overriding DataGridStyle: most getters return
 * the base style's value unchanged, while the grid lines and the header's colors are fixed here.
 */
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SolveTro.Styles
{
    /// <summary>
    /// Keeps every member of this style from being stripped by the Xamarin linker.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class ViewOrderErrorStyle : DataGridStyle
    {
        public ViewOrderErrorStyle() :base()
        {
          
        }
        public override Color GetBorderColor()
        {
            
            return base.GetBorderColor();
        }
       

        public override Color GetDataGridBackgroundColor()
        {
          
           return base.GetDataGridBackgroundColor();
        }

        public override GridLinesVisibility GetGridLinesVisibility()
        {
           
            // Draws both horizontal and vertical lines between cells.
            return GridLinesVisibility.Both;
        }

        public override Color GetHeaderBackgroundColor()
        {
            return Color.FromHex("222222");
        }

        /// <summary>
        /// Uses the same hex value as the header background, so the header border blends into the
        /// header fill.
        /// </summary>
        public override Color GetHeaderBorderColor()
        {
            return Color.FromHex("222222");
        }

        public override Color GetHeaderForegroundColor()
        {
            // White header text shows against the header fill color.
            return Color.White;
        }

        public override Color GetIndentBackgroundColor(RowType rowType)
        {
            
            return base.GetIndentBackgroundColor(rowType);
        }

        public override Color GetRecordBackgroundColor()
        {
            
            return base.GetRecordBackgroundColor();
        }

        public override Color GetRecordForegroundColor()
        {
           
            return base.GetRecordForegroundColor();
        }
    }
}

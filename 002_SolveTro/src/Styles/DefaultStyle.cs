/*
 * Styles an SfDataGrid with a white header, black header text and only horizontal grid lines.
 * Border, background, indent and record colors defer to the base DataGridStyle.
 */
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SolveTro.Styles
{
    /// <summary>
    /// Preserve(AllMembers) keeps the linker from stripping these overrides, which the grid reaches
    /// only through virtual calls on DataGridStyle.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class DefaultStyle : DataGridStyle
    {
        public DefaultStyle()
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
            // Horizontal only: rows stay separated, but no vertical lines are drawn between
            // columns.
            return GridLinesVisibility.Horizontal;
        }

        public override Color GetHeaderBackgroundColor()
        {
            return Color.White;
        }

        public override Color GetHeaderBorderColor()
        {
            // The header border matches the header background, so header cell borders blend in.
            return Color.White;
        }

        public override Color GetHeaderForegroundColor()
        {
            return Color.Black;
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

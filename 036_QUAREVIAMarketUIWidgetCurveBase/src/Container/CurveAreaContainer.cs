/*
 * Puts a chart area container in the layout-update role by forwarding suspend and resume to the
 * owning chart and updating layout through its own DoLayout.
 */
namespace QUAREVIA.Market.UI.Widget.CurveBase.Container
{
   using QUAREVIA.Framework.UI.Charting;

   public class CurveAreaContainer : ChartAreaContainer, ILayoutUpdateService
   {
      public CurveAreaContainer()
      {
      }

      private Chart getChart()
      {
         // The chart is taken to be the grandparent; suspend and resume do nothing when there is
         // no parent or the grandparent is not a Chart.
         return this.Parent == null ? null : this.Parent.Parent as Chart;
      }

      public void SuspendLayout()
      {
         var chart = this.getChart();
         if (chart != null)
         {
            chart.SuspendLayout();
         }
      }

      public void UpdateLayout()
      {
         this.DoLayout();
      }

      public void ResumeLayout()
      {
         var chart = this.getChart();
         if (chart != null)
         {
            chart.ResumeLayout(true);
         }
      }
   }
}

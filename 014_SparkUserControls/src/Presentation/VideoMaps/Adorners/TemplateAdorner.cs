/*
 * Hosts one FrameworkElement as the single visual and logical child of an adorner, so arbitrary UI
 * can be drawn over the adorned element. Measure stretches the hosted element to the offered size,
 * and Arrange places it at the adorner's origin over that same size.
 */
using Spark.UserControls.Presentation.VideoMaps.Models;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Spark.UserControls.Presentation.VideoMaps.Adorners
{
    public class TemplateAdorner : Adorner
    {
        readonly FrameworkElement frameworkElementAdorner;

        public TemplateAdorner(UIElement adornedElement, FrameworkElement frameworkElementAdorner) : base(adornedElement)
        {
            this.frameworkElementAdorner = frameworkElementAdorner;

            // Adding it to the visual tree lets it render and hit-test, and adding it to the
            // logical tree lets it inherit values such as DataContext.
            AddVisualChild(frameworkElementAdorner);
            AddLogicalChild(frameworkElementAdorner);
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            this.frameworkElementAdorner.Arrange(new Rect(new Point(0, 0), finalSize));
            return finalSize;
        }

        protected override System.Windows.Media.Visual GetVisualChild(int index)
        {
            // Ignores index because VisualChildrenCount is fixed at 1, so 0 is the only valid
            // index.
            return this.frameworkElementAdorner;
        }
        protected override Size MeasureOverride(Size constraint)
        {
 
            this.frameworkElementAdorner.Width = constraint.Width;
            this.frameworkElementAdorner.Height = constraint.Height;
            return constraint;
        }
    }
}

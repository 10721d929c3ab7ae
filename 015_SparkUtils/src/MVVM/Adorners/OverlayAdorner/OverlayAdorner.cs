/*
 * Base for adorners that host one element laid over the element they adorn. A derived class
 * supplies that element through Content and must add it as a visual child. Measure and arrange
 * size it to the adorned element's current render size. The visual child overrides expose it as
 * the only child so WPF renders it.
 */
namespace Spark.Utils.MVVM.Adorners.OverlayAdorner
{
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Media;

    /// <summary>
    /// Overlay adorner abstract class.
    /// </summary>
    public abstract class OverlayAdorner : Adorner
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="OverlayAdorner"/> class.
        /// </summary>
        /// <param name="adornedElement"> The adorned element. </param>
        protected OverlayAdorner(FrameworkElement adornedElement)
            : base(adornedElement)
        {
        }
        #endregion
        #region  Abstract Properties
        /// <summary>
        /// UI visual content.
        /// </summary>
        protected abstract UIElement Content { get; }
        #endregion
        #region Protected Methods
        /// <summary>
        /// Implements the measurement of the size of the adorner during the first 
        ///  stage layout measure.
        /// </summary>
        /// <param name="constraint"> A size that the element cannot exceed. </param>
        /// <returns> The size that this element. </returns>
        protected override Size MeasureOverride(Size constraint)
        {
            // Measures against the adorned element's RenderSize rather than the constraint, so the
            // overlay always matches the element: a 200 by 100 element yields a 200 by 100 overlay
            // whatever constraint is passed.
            Content.Measure(this.AdornedElement.RenderSize);
            return AdornedElement.RenderSize;
        }

        /// <summary>
        /// When implemented in a derived class, positions child elements and determines a size for a UIElement derived class.
        /// </summary>
        /// <param name="finalSize"> The final area within the parent that this element should use to arrange itself and its children. </param>
        /// <returns> The actual size that is used after the element is arranged in layout. </returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // The content fills the whole final rectangle from the origin, covering the adorned
            // element.
            Content.Arrange(new Rect(finalSize));
            return finalSize;
        }

        /// <summary>
        /// Returns a Visual child at the specified index from a collection of child elements.
        /// </summary>
        /// <param name="index"> The zero-based index of the requested child element in the collection. </param>
        /// <returns> The requested child element. </returns>
        protected override Visual GetVisualChild(int index)
        {
            // Every index maps to Content, since VisualChildrenCount is always one.
            return Content;
        }

        /// <summary>
        /// Gets the number of visual child elements within this element.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get { return 1; }
        }
        #endregion
    }
}

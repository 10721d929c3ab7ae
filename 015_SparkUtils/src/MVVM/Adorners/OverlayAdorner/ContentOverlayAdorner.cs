/*
 * Wraps any content in a ContentPresenter and shows it over an element, optionally painting a
 * background rectangle beneath it. The base class sizes that presenter to the adorned element and
 * reports it as the single visual child. This class supplies the presenter through Content and
 * draws the background in OnRender.
 */
namespace Spark.Utils.MVVM.Adorners.OverlayAdorner
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// Content overlay adorner class.
    /// </summary>
    internal sealed class ContentOverlayAdorner : OverlayAdorner
    {
        #region Attributes
        /// <summary>
        /// Content presenter UI component.
        /// </summary>
        private readonly ContentPresenter userContent;
        #endregion
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ContentOverlayAdorner"/> class.
        /// </summary>
        /// <param name="adornedElement"> The adorned element. </param>
        /// <param name="content"> The adorner content. </param>
        public ContentOverlayAdorner(FrameworkElement adornedElement, object content)
            : base(adornedElement)
        {
            // Lets the overlay and its content take mouse input, so clicks land on the overlay
            // instead of the element beneath.
            this.IsHitTestVisible = true;
            userContent = new ContentPresenter { Content = content };
            // The presenter must be registered as a visual child for it to be rendered and laid
            // out.
            AddVisualChild(userContent);
        }
        #endregion
        #region Properties
        /// <summary>
        /// UI visual content.
        /// </summary>
        protected override UIElement Content
        {
            get { return userContent; }
        }

        /// <summary>
        /// Gets/sets the adorner background.
        /// </summary>
        public Brush Background { get; set; }
        #endregion
        #region Protected Methods
        /// <summary>
        /// Implements any custom drawing that is specific to an adorner.
        /// </summary>
        /// <param name="drawingContext"> The drawing instructions for a specific element. </param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            if (Background != null)
            {
                // DesiredSize comes from the base measure, which returns the adorned element's
                // render size, so the fill covers the whole element.
                var rect = new Rect(new Point(0, 0), DesiredSize);
                drawingContext.DrawRectangle(Background, null, rect);
            }

            base.OnRender(drawingContext);
        }
        #endregion
    }
}

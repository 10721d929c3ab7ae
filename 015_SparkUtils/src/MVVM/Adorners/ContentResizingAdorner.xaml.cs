/*
 * Wraps content in a non-focusable container that puts a ResizingAdorner over an element in the
 * adorner layer found from the control's parent. IsAdornerVisible is the single switch.
 * ShowAdorner, HideAdorner and the class-bound Show and Hide routed commands all just set it, and
 * its change callback adds or removes the adorner. The element adorned is AdornerContent, or the
 * control's own Content when AdornerContent is unset, which is then copied into AdornerContent.
 * The adorner and layer fields hold the live state, so a repeated show never adds a second
 * adorner.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using System.Windows.Documents;
namespace Spark.Utils.MVVM.Adorners
{
    public class ContentResizingAdorner : ContentControl
    {
        #region Public Static Fields

        public static readonly DependencyProperty IsAdornerVisibleProperty;
        public static readonly DependencyProperty AdornerContentProperty;
        public static readonly DependencyProperty AdornerOffsetXProperty;
        /// <summary>
        /// Registered without metadata, so both offsets default to 0.
        /// </summary>
        public static readonly DependencyProperty AdornerOffsetYProperty;

        /// <summary>
        /// Bound once per class in the static constructor, so every instance handles them when they
        /// route to it, with no per-instance CommandBindings.
        /// </summary>
        public static readonly RoutedCommand ShowAdornerCommand;
        public static readonly RoutedCommand HideAdornerCommand;

        #endregion

        #region Private Static Fields

        private static readonly CommandBinding ShowAdornerCommandBinding;
        private static readonly CommandBinding HideAdornerCommandBinding;

        #endregion

        #region Instance Fields

        /// <summary>
        /// Looked up from Parent only when an adorner is shown and cleared on hide, so each show
        /// after a hide looks it up again.
        /// </summary>
        private AdornerLayer adornerLayer;
        /// <summary>
        /// Set only after the adorner is added to the layer and cleared right after removal, so a
        /// non-null value means an adorner is currently shown.
        /// </summary>
        private ResizingAdorner adorner;

        #endregion

        public ContentResizingAdorner()
        {
            // The container itself takes no keyboard focus; elements inside it still can.
            Focusable = false;
            Loaded += (s, e) => { if (IsAdornerVisible) ShowAdornerInternal(); };
        }

        #region Instance Methods

        public void ShowAdorner()
        {
            IsAdornerVisible = true;
        }

        public void HideAdorner()
        {
            IsAdornerVisible = false;
        }
        public bool IsAdornerVisible
        {
            get { return (bool)GetValue(IsAdornerVisibleProperty); }
            set { SetValue(IsAdornerVisibleProperty, value); }
        }

        public FrameworkElement AdornerContent
        {
            get { return (FrameworkElement)GetValue(AdornerContentProperty); }
            set { SetValue(AdornerContentProperty, value); }
        }

        public double AdornerOffsetX
        {
            get { return (double)GetValue(AdornerOffsetXProperty); }
            set { SetValue(AdornerOffsetXProperty, value); }
        }

        public double AdornerOffsetY
        {
            get { return (double)GetValue(AdornerOffsetYProperty); }
            set { SetValue(AdornerOffsetYProperty, value); }
        }
        #endregion

        #region Static Constructor

        static ContentResizingAdorner()
        {
            // Only IsAdornerVisible has a change callback; as a bool it defaults to false, so
            // nothing is shown until it is set true.
            IsAdornerVisibleProperty = DependencyProperty.Register("IsAdornerVisible", typeof(bool), typeof(ContentResizingAdorner), new FrameworkPropertyMetadata(IsAdornerVisible_PropertyChanged));
            AdornerContentProperty = DependencyProperty.Register("AdornerContent", typeof(FrameworkElement), typeof(ContentResizingAdorner), new FrameworkPropertyMetadata(null));
            AdornerOffsetXProperty = DependencyProperty.Register("AdornerOffsetX", typeof(double), typeof(ContentResizingAdorner));
            AdornerOffsetYProperty = DependencyProperty.Register("AdornerOffsetY", typeof(double), typeof(ContentResizingAdorner));


            ShowAdornerCommand = new RoutedCommand("ShowAdorner", typeof(ContentResizingAdorner));
            HideAdornerCommand = new RoutedCommand("HideAdorner", typeof(ContentResizingAdorner));

            ShowAdornerCommandBinding = new CommandBinding(ShowAdornerCommand, ShowAdornerCommand_Executed);
            HideAdornerCommandBinding = new CommandBinding(HideAdornerCommand, HideAdornerCommand_Executed);

            CommandManager.RegisterClassCommandBinding(typeof(ContentResizingAdorner), ShowAdornerCommandBinding);
            CommandManager.RegisterClassCommandBinding(typeof(ContentResizingAdorner), HideAdornerCommandBinding);
        }

        #endregion

        #region Private Static Methods

        /// <summary>
        /// With a class binding, target is the ContentResizingAdorner whose class binding matched,
        /// so the cast holds.
        /// </summary>
        private static void ShowAdornerCommand_Executed(object target, ExecutedRoutedEventArgs e)
        {
            ((ContentResizingAdorner)target).ShowAdorner();
        }

        private static void HideAdornerCommand_Executed(object target, ExecutedRoutedEventArgs e)
        {
            ((ContentResizingAdorner)target).HideAdorner();
        }

        /// <summary>
        /// Runs only when the value really changes: setting true twice calls
        /// ShowOrHideAdornerInternal once.
        /// </summary>
        private static void IsAdornerVisible_PropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            ((ContentResizingAdorner)o).ShowOrHideAdornerInternal();
        }
        #endregion

        #region Private Methods

        private void ShowOrHideAdornerInternal()
        {
            if (IsAdornerVisible)
                ShowAdornerInternal();
            else
                HideAdornerInternal();
        }

        private void ShowAdornerInternal()
        {
            // A shown adorner stays as it is, so a second show adds nothing.
            if (adorner != null)
                return;

            if (AdornerContent != null)
            {
                // GetAdornerLayer searches upward from the parent. With no Parent or no layer
                // above it, nothing is added and IsAdornerVisible stays true; the show is tried
                // again when the control is loaded. Setting true again is no change and fires no
                // callback.
                if (adornerLayer == null && this.Parent != null)
                    adornerLayer = AdornerLayer.GetAdornerLayer((UIElement)Parent);

                if (adornerLayer != null)
                {
                    adorner = new ResizingAdorner(AdornerContent);
                    adornerLayer.Add(adorner);
                }
            }
            else if (Content != null)
            {
                // Content is cast to FrameworkElement, so it must be an element; for example,
                // string Content would fail the cast with an InvalidCastException. After this,
                // AdornerContent is set, so later shows take the first branch.
                AdornerContent = (FrameworkElement)Content;
                if (adornerLayer == null && Parent != null)
                    adornerLayer = AdornerLayer.GetAdornerLayer((UIElement)Parent);

                if (adornerLayer != null)
                {
                    adorner = new ResizingAdorner(AdornerContent);
                    adornerLayer.Add(adorner);
                }
            }
        }

        private void HideAdornerInternal()
        {
            // If a show never reached a layer there is nothing to remove, and the fields are left
            // as they are.
            if (adornerLayer == null || adorner == null)
                return;

            adornerLayer.Remove(adorner);
            adorner = null;
            // Clearing the layer makes the next show look it up again from the current Parent.
            adornerLayer = null;
        }

        #endregion

        #region Public Instance Methods

        /// <summary>
        /// Only calls the base implementation; no template parts are looked up.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }
        #endregion
    }
}

/*
 * An adorner that draws nothing itself. Each time it renders, it passes its DrawingContext to the
 * OnRenderEvent subscribers, so outside code paints the overlay over the adorned element.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Spark.UserControls.Behaviour
{
  public class MetadataContentOverlayAdorner : Adorner
  {
    public event OnRenderHandler OnRenderEvent;
    public MetadataContentOverlayAdorner(UIElement adornedElement) : base(adornedElement)
    {     
    }

    protected override void OnRender(DrawingContext drawingContext)
    {
      // With no subscribers, the adorner renders nothing.
      if (OnRenderEvent != null)
      {
        OnRenderEvent(this, new RenderEventArgs(drawingContext));
      }
    }
  }

  public delegate void OnRenderHandler(object sender, RenderEventArgs e);

  public class RenderEventArgs : EventArgs
  {
    public DrawingContext DrawingContext { get; private set; }
    public RenderEventArgs(DrawingContext drawingContext)
    {
      DrawingContext = drawingContext;
    }
  }
}

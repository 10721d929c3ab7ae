/*
 * Carries one floating flag, set by the constructor but still writable afterwards through its
 * public setter.
 */
using System;

namespace Spark.Client.Messaging
{
    public class FloatingAvalonToolsRequest
    {
        public FloatingAvalonToolsRequest(bool isFloating)
        {
            IsFloating = isFloating;
        }
        public Boolean IsFloating { get; set; }
    }
}

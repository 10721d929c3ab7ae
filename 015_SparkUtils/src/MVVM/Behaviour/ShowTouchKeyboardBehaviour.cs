/*
 * Provides an attached bool property that, while true on a UIElement, starts the TabTip.exe
 * process each time a touch enters the element, but only when PropertiesExtensions.GetTouchState
 * returns true. The change callback subscribes to TouchEnter for true and unsubscribes for false.
 * A failure to start the process is logged through log4net and not rethrown, so the touch event
 * itself still completes.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using log4net;
using Spark.Utils.Exceptions;
using Spark.Utils.Extensions;

namespace Spark.Utils.MVVM.Behaviour
{
    public class ShowTouchKeyboardBehaviour
    {
        /// <summary>
        /// Shared logger for this type, used for the start failure below.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(ShowTouchKeyboardBehaviour));
        public static readonly DependencyProperty ShowTouchKeyboardProperty;

        // Using a DependencyProperty as the backing store for ShowTouchKeyboardBehaviour.  This enables animation, styling, binding, etc...
        static ShowTouchKeyboardBehaviour()
        {
            // No default value is given, so the bool starts as false and the callback first runs
            // when the property is set to true.
            ShowTouchKeyboardProperty = DependencyProperty.RegisterAttached
                                            (
                                              "ShowTouchKeyboard",
                                              typeof(Boolean),
                                              typeof(ShowTouchKeyboardBehaviour),
                                              new PropertyMetadata(ShowTouchKeyboardChanged)
                                            );
        }

        public static Boolean GetShowTouchKeyboard(DependencyObject obj)
        {
            return (Boolean)obj.GetValue(ShowTouchKeyboardProperty);
        }

        public static void SetShowTouchKeyboard(DependencyObject obj, Boolean value)
        {
            obj.SetValue(ShowTouchKeyboardProperty, value);
        }

        // This method is invoked when the attached ShowTouchKeyboard property is changed.
        private static void ShowTouchKeyboardChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = d as UIElement;
            // Targets other than a UIElement throw InvalidOperationException, since the handler is
            // added through UIElement.
            if (element == null)
            {
                throw new InvalidOperationException("This behavior can be attached to UIElement item only that support 'TouchEvent' event.");
            }

            if (true == (Boolean)e.NewValue)
            {
                element.TouchEnter += element_TouchEnter;
            }
            else if (false == (Boolean)e.NewValue)
            {
                element.TouchEnter -= element_TouchEnter;
            }
        }

        private static void element_TouchEnter(object sender, TouchEventArgs e)
        {
            if (PropertiesExtensions.GetTouchState())
            {
                try
                {
                    var startInfo = new ProcessStartInfo
                                    {
                                        FileName = "TabTip.exe"
                                    };

                    // The returned Process object is disposed at once. This only releases this
                    // process's handle; the started program keeps running.
                    using (Process.Start(startInfo)) { }
                }
                catch (Exception ex)
                {
                    // Any exception from starting the process, such as the file not being found,
                    // is logged as an error with the exception text and then swallowed.
                    log.Error(Exceptions.Exceptions.FileNotFound + ". " + Exceptions.Exceptions.Details + ": " + ex);
                }
            }
        }
    }
}

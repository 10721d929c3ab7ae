/*
 * Lets a PasswordBox's Password be bound through the attached string property BoundPassword, since
 * Password itself is not a dependency property. Setting BindPassword to true subscribes
 * HandlePasswordChanged, which copies each typed password into BoundPassword. A change to
 * BoundPassword from a binding is written back into Password by OnBoundPasswordChanged. The
 * private UpdatingPassword flag is set on the box during the copy from box to property and stops
 * that write-back, so the two directions do not feed each other.
 */
using System.Windows;
using System.Windows.Controls;

namespace Spark.Utils.MVVM.Behaviour
{
    public static class PasswordBoxBehaviour
    {
        /// <summary>
        /// Private per-box flag, true only while HandlePasswordChanged is pushing the box's
        /// password into BoundPassword.
        /// </summary>
        private static readonly DependencyProperty UpdatingPassword =
                DependencyProperty.RegisterAttached(
                                                    "UpdatingPassword",
                                                    typeof(bool),
                                                    typeof(PasswordBoxBehaviour),
                                                    new PropertyMetadata(false));

        /// <summary>
        /// The default is string.Empty, and the callback runs only when the value changes, so
        /// binding it to an empty string does not touch the box.
        /// </summary>
        public static readonly DependencyProperty BoundPassword =
                DependencyProperty.RegisterAttached(
                                                    "BoundPassword",
                                                    typeof(string),
                                                    typeof(PasswordBoxBehaviour),
                                                    new PropertyMetadata(string.Empty, OnBoundPasswordChanged));

        public static void SetBoundPassword(DependencyObject dp, string value)
        {
            dp.SetValue(BoundPassword, value);
        }

        public static string GetBoundPassword(DependencyObject dp)
        {
            return (string)dp.GetValue(BoundPassword);
        }

        private static void OnBoundPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = d as PasswordBox;

            // only handle this event when the property is attached to a PasswordBox
            if (box == null)
            {
                return;
            }

            // The handler is removed before Password is assigned, because that assignment raises
            // PasswordChanged and would copy the same value straight back into BoundPassword. It
            // is added back afterwards, so this callback leaves one subscription from its own
            // remove and add.
            box.PasswordChanged -= HandlePasswordChanged;

            var password = (string)e.NewValue;

            // When the flag is set, the new value came from the box itself, so writing it back is
            // skipped.
            if (!GetUpdatingPassword(box))
            {
                box.Password = password;
            }

            box.PasswordChanged += HandlePasswordChanged;
        }

        private static void HandlePasswordChanged(object sender, RoutedEventArgs e)
        {
            var box = sender as PasswordBox;

            // set a flag to indicate that we're updating the password
            SetUpdatingPassword(box, true);
            // push the new password into the BoundPassword property
            SetBoundPassword(box, box.Password);
            // The flag is cleared only after BoundPassword has been set, so
            // OnBoundPasswordChanged, which runs inside that set, sees it as true.
            SetUpdatingPassword(box, false);
        }

        private static void SetUpdatingPassword(DependencyObject dp, bool value)
        {
            dp.SetValue(UpdatingPassword, value);
        }

        private static bool GetUpdatingPassword(DependencyObject dp)
        {
            return (bool)dp.GetValue(UpdatingPassword);
        }

        public static readonly DependencyProperty BindPassword = DependencyProperty.RegisterAttached(
                                                                                                     "BindPassword", typeof(bool),
                                                                                                     typeof(PasswordBoxBehaviour), new PropertyMetadata(
                                                                                                                                                        false,
                                                                                                                                                        OnBindPasswordChanged));

        public static void SetBindPassword(DependencyObject dp, bool value)
        {
            dp.SetValue(BindPassword, value);
        }

        public static bool GetBindPassword(DependencyObject dp)
        {
            return (bool)dp.GetValue(BindPassword);
        }

        private static void OnBindPasswordChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            // when the BindPassword attached property is set on a PasswordBox,
            // start listening to its PasswordChanged event

            var box = dp as PasswordBox;

            if (box == null)
            {
                return;
            }

            // Both values decide the subscription: a change from true to false removes the
            // handler, and a change from false to true adds it.
            var wasBound = (bool)(e.OldValue);
            var needToBind = (bool)(e.NewValue);

            if (wasBound)
            {
                box.PasswordChanged -= HandlePasswordChanged;
            }

            if (needToBind)
            {
                box.PasswordChanged += HandlePasswordChanged;
            }
        }
    }
}

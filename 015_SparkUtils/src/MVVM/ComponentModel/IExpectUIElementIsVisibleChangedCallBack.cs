/*
 * Implemented by an object that wants to be passed the new IsVisible value of a UIElement.
 */
using System.Windows;

namespace Spark.Utils.MVVM.ComponentModel {
    public interface IExpectUIElementIsVisibleChangedCallBack {
        void OnIsVisibleChanged(
                             bool newValue);
    }
}

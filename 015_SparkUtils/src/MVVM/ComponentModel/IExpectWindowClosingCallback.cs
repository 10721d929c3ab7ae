/*
 * Implemented by an object that is told a view is closing and may cancel the close through
 * CancelEventArgs.Cancel.
 */
using System.ComponentModel;

namespace Spark.Utils.MVVM.ComponentModel {
    public interface IExpectWindowClosingCallback {
        void OnViewClosing(CancelEventArgs e);
    }
}

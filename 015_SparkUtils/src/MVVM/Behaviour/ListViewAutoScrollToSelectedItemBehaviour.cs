/*
 * Gives the same scroll-and-focus behaviour for a ListView, which derives from ListBox.
 */
using System.Windows.Controls;

namespace Spark.Utils.MVVM.Behaviour
{
    public class ListViewAutoScrollToSelectedItemBehaviour : ListBoxAutoScrollToSelectedItemBehaviour
    {
    }
}

// Stand-in for Topics.Radical's drag and drop behavior arguments: what a drop target's command receives (the dragged data).
using System.Windows;

namespace Topics.Radical.Windows.Behaviors
{
    /// <summary>The argument of a drop target's CanExecute while something is dragged over it.</summary>
    public class DragOverArgs
    {
        public DragOverArgs(IDataObject data)
        {
            this.Data = data;
        }

        public IDataObject Data { get; private set; }
    }

    /// <summary>The argument of a drop target's Execute when something is dropped on it.</summary>
    public class DropArgs
    {
        public DropArgs(IDataObject data)
        {
            this.Data = data;
        }

        public IDataObject Data { get; private set; }
    }
}

/*
 * View model of a dockable panel, with a settable flag for whether it floats.
 */
namespace Spark.Utils {
    public interface IAbstractDockableViewModel {
        bool IsFloating { get; set; }
    }
}

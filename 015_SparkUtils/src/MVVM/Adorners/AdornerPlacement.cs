/*
 * Two-value choice for placing an adorner inside or outside its element.
 */
namespace Spark.Utils.MVVM.Adorners {
    /// <summary>
    /// Specifies the placement of a <see cref="Track"/>
    /// </summary>
    public enum AdornerPlacement {
        Inside,
        Outside
    }
}

/*
 * Orders two grid rows for a DataGrid column's custom sort. It reads the property named by the
 * column's SortMemberPath from each row through reflection and compares the two values. Rows that
 * implement IEntityItemView are unwrapped to their EntityItem first. Boolean values are compared
 * directly, other values go to the injected comparer, and the column's current SortDirection
 * decides whether the result is negated.
 */
using System.Collections;
using System.Reflection;
using System.Windows.Controls;
using Topics.Radical.ComponentModel;

namespace Spark.Utils.MVVM.Behaviour
{
    public class ColumnComparer : IComparer
    {
        private readonly IComparer valueComparer;
        private readonly DataGridColumn column;

        public ColumnComparer(IComparer valueComparer, DataGridColumn column)
        {
            this.valueComparer = valueComparer;
            this.column = column;
        }

        public int Compare(object x, object y)
        {
            // Null sorts before any non-null row in both directions, because these returns happen
            // before SortDirection is read. The same reference, or two nulls, compare equal.
            if (x == y)
            {
                return 0;
            }

            if (x == null)
            {
                return -1;
            }

            if (y == null)
            {
                return 1;
            }

            IComparer comp = this.valueComparer;
            IEntityItemView entItemView = x as IEntityItemView;
            object objX = entItemView != null ? entItemView.EntityItem : null;
            object xx = objX ?? x;
            // The property is looked up on x's unwrapped type only and then read from y as well.
            // SortMemberPath must therefore name a public property that y's unwrapped object
            // carries through that same declaration.
            PropertyInfo prop = xx.GetType().GetProperty(this.column.SortMemberPath);
            object valx = prop.GetValue(xx, null);
            IEntityItemView entItemViewy = y as IEntityItemView;
            object objectY = entItemViewy != null ? entItemViewy.EntityItem : null;
            object yy = objectY ?? y;
            object valy = prop.GetValue(yy, null);

            if (valx is bool && valy is bool)
            {
                int boolResult = ((bool)valx).CompareTo((bool)valy);
                // Example: Ascending with x true and y false gives true.CompareTo(false) = 1,
                // negated to -1, so true rows come first.
                if (this.column.SortDirection == System.ComponentModel.ListSortDirection.Ascending)
                {
                    return -boolResult;
                }

                return boolResult;
            }

            // For every non-bool value the comparer's result is returned as is unless the
            // direction is Ascending, in which case it is negated.
            if (this.column.SortDirection != System.ComponentModel.ListSortDirection.Ascending)
            {
                return comp.Compare(valx, valy);
            }

            return -comp.Compare(valx, valy);
        }
    }
}

/*
 * Design-time host for the presentation QuadViewModel; its empty constructor exposes no values.
 */
using Spark.UserControls.Presentation;
using Topics.Radical.Design;
using Topics.Radical.Linq;

namespace Spark.UserControls.Design
{
    public class QuadViewModel : DesignTimeHost<Spark.UserControls.Presentation.QuadViewModel>
    {
        public QuadViewModel()
        {
        }
    }
}

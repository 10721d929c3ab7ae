/*
 * Message carrying an AbstractViewModel that is set once at construction and read-only to other
 * classes.
 */
namespace Spark.UserControls.Messaging
{
    public class InsertTileRequested
    {
        public InsertTileRequested(AbstractViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        public AbstractViewModel ViewModel
        {
            get;
            private set;
        }
    }
}

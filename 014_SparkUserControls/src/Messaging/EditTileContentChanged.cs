/*
 * Message announcing that the content of one edit tile changed, carrying the tile's index and its
 * edit tile view model, both fixed once constructed.
 */
using Spark.Client.Sdk;
using Spark.UserControls.Presentation.ComponentModel;
using Spark.UserControls.Presentation;

namespace Spark.UserControls.Messaging
{
    public class EditTileContentChanged
    {
        public EditTileContentChanged(ushort index, EditTileViewModel editTileViewModel)
        {
            Index = index;
            EditTileViewModel = editTileViewModel;
        }

        public ushort Index { get; private set; }
        public EditTileViewModel EditTileViewModel { get; private set; }
    }
}

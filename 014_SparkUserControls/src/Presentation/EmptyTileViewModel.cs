/*
 * A placeholder dockable tile with a localized title and a fixed minimum size of 400 × 225. Each
 * instance gets a new GUID as its ContentId, so two empty tiles never share an id.
 */
using Spark.Localization;
using Spark.Utils;
using Spark.Utils.Services;
using System;
using Spark.DAL;
using Topics.Radical.ComponentModel.Messaging;

namespace Spark.UserControls.Presentation
{
    /// <summary>
    /// EmptyTileViewModel
    /// </summary>
    public class EmptyTileViewModel : AbstractDockableViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EmptyTileViewModel" /> class.
        /// </summary>
        /// <param name="broker">broker</param>
        /// <param name="dispatcher">dispatcher</param>
        /// <param name="systemTouchSupported">systemTouchSupported</param>
        /// <param name="commonSettingsFactory">commonSettingsFactory</param>
        public EmptyTileViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            SetInitialPropertyValue(() => this.Title, Strings.EmptyTile);
            // A fresh GUID per construction keeps each tile's ContentId distinct.
            SetInitialPropertyValue(() => this.ContentId, Guid.NewGuid().ToString());
            SetInitialPropertyValue(() => this.MinWidth, 400d);
            // 400 × 225 keeps the minimum size at a 16:9 ratio.
            SetInitialPropertyValue(() => this.MinHeight, 225d);
        }
    }
}

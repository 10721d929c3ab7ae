/*
 * Backs one menu tile: its text, icon, action and size. Initialize fills all of these in and takes
 * Width and Height from the size map, and each resize method changes TileSizeModeValue and the
 * size in the same way. Every change of TileSizeModeValue refreshes the four Can...Resize flags
 * and writes the mode to the settings under MenuTileGuid. A culture change reloads Text from the
 * stored resource id.
 */
using Spark.Utils.MenuTile;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media;
using Topics.Radical.ComponentModel.Messaging;

namespace Spark.UserControls.Presentation
{
	public class TileViewModel : AbstractViewModel
	{
		#region Members for description
		public Action TileAction { get; set; }
		/// <summary>
		/// Plain property without change notification; SetTileVisibility raises the notification
		/// for CanTileCommandExecute itself.
		/// </summary>
		public bool IsTileActionEnable { get; set; }
		public Guid MenuTileGuid { get; set; }
		public string Text { get { return GetPropertyValue(() => Text); } set { SetPropertyValue(() => Text, value); } }
		public StreamGeometry IconPath { get { return GetPropertyValue(() => IconPath); } set { SetPropertyValue(() => IconPath, value); } }
		public double Height { get { return GetPropertyValue(() => Height); } set { SetPropertyValue(() => Height, value); } }
		public double Width { get { return GetPropertyValue(() => Width); } set { SetPropertyValue(() => Width, value); } }
		public MenuTileDefinitions.TileSizeMode TileSizeModeValue { get { return GetPropertyValue(() => TileSizeModeValue); } set { SetPropertyValue(() => TileSizeModeValue, value); } }
		#endregion

		#region Constructor
		/// <summary>
		/// Resource key for Text, kept so the text can be reloaded when the culture changes; empty
		/// until Initialize runs.
		/// </summary>
		private string localizationStringTitleId = string.Empty;
		private Dictionary<MenuTileDefinitions.TileSizeMode, Size> tileSizeMap;
		public TileViewModel(IMessageBroker broker, Utils.ISmartDispatcher dispatcher, Utils.Services.ISystemTouchSupported systemTouchSupported, DAL.ICommonSettingsFactory commonSettingsFactory)
			: base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
		{
			SetInitialPropertyValue(() => Text, string.Empty);
            tileSizeMap = MenuTileDefinitions.TileSizeMap;
			
			// The Can...Resize properties are computed from TileSizeModeValue and have no storage
			// of their own, so they are announced here; without this, resize commands would keep
			// the enabled state of the previous size.
			GetPropertyMetadata(() => TileSizeModeValue).OnChanged((pst) =>
			{
				// update can commands states
				OnPropertyChanged(() => CanLargeResize);
				OnPropertyChanged(() => CanMediumResize);
				OnPropertyChanged(() => CanSmallResize);
                OnPropertyChanged(() => CanWideResize);
                // save to settings
                if (DAL.Properties.Settings.Default.TileSizeMode != null)
                {
                    // Stores this tile's mode under MenuTileGuid and saves at once, so each resize
                    // is persisted; nothing is saved while the TileSizeMode setting is null.
                    DAL.Properties.Settings.Default.TileSizeMode.TilesSettings[MenuTileGuid] = TileSizeModeValue;
                    DAL.Properties.Settings.Default.Save();
                }
            });

			GetPropertyMetadata(() => SelectedCulture).OnChanged((pst) =>
			{
				Text = Localization.Strings.ResourceManager.GetString(localizationStringTitleId);
			});
		}
        #endregion

        #region Tile initialization

        /// <summary>
        /// Main tile items initialization. 
        /// </summary>
        public void Initialize(Guid guid, StreamGeometry iconTile, string textTileId, MenuTileDefinitions.TileSizeMode tileSizeMode, bool isTileActionEnable, Action tileAction)
        {
            // MenuTileGuid is set before TileSizeModeValue because the change handler saves the
            // mode under the current guid.
            MenuTileGuid = guid;
            IconPath = iconTile;
            localizationStringTitleId = textTileId;
            Text = Localization.Strings.ResourceManager.GetString(localizationStringTitleId);
            IsTileActionEnable = isTileActionEnable;
            TileAction = tileAction;
            TileSizeModeValue = tileSizeMode;
			// Throws KeyNotFoundException if the map has no entry for the mode; the integer Size
			// values widen to double for Width and Height.
			Size size = tileSizeMap[TileSizeModeValue];
			Width = size.Width;
			Height = size.Height;
        }
		#endregion

		#region Tile command elements
		/// <summary>
		/// Main command method for submenu item implementation. 
		/// </summary>
		public bool CanTileCommandExecute { get { return IsTileActionEnable; } }
		/// <summary>
		/// Does nothing when no action was supplied.
		/// </summary>
		public void TileCommandExecute () {
			// execute action
			if (TileAction != null) {
				TileAction();
			}
		}
		#endregion

		#region Tile change size
		/// <summary>
		/// Checks if can change large size of tile.
		/// </summary>
		public bool CanLargeResize { get { return (TileSizeModeValue != MenuTileDefinitions.TileSizeMode.Large); } }
		/// <summary>
		/// Changes to large size. 
		/// </summary>
		public void LargeResize() {
			// Setting the mode first runs the change handler (notifications and save); the size
			// lookup then follows the same steps as Initialize.
			TileSizeModeValue = MenuTileDefinitions.TileSizeMode.Large;
			Size size = tileSizeMap[TileSizeModeValue];
			Width = size.Width;
			Height = size.Height;
		}

        /// <summary>
        /// Checks if can change wide size of tile.
        /// </summary>
        public bool CanWideResize { get { return (TileSizeModeValue != MenuTileDefinitions.TileSizeMode.Wide); } }
        /// <summary>
        /// Changes to wide size. 
        /// </summary>
        public void WideResize()
        {
            // Same steps as LargeResize, using the Wide entry of the map.
            TileSizeModeValue = MenuTileDefinitions.TileSizeMode.Wide;
            Size size = tileSizeMap[TileSizeModeValue];
            Width = size.Width;
            Height = size.Height;
        }

		/// <summary>
		/// Checks if can change medium size of tile.
		/// </summary>
		public bool CanMediumResize { get { return (TileSizeModeValue != MenuTileDefinitions.TileSizeMode.Medium); } }
		/// <summary>
		/// Changes to medium size. 
		/// </summary>
		public void MediumResize() {
			TileSizeModeValue = MenuTileDefinitions.TileSizeMode.Medium;
			Size size = tileSizeMap[TileSizeModeValue];
			Width = size.Width;
			Height = size.Height;
		}
		/// <summary>
		/// Checks if can change small size of tile.
		/// </summary>
		public bool CanSmallResize { get { return (TileSizeModeValue != MenuTileDefinitions.TileSizeMode.Small); } }
		/// <summary>
		/// Changes to small size. 
		/// </summary>
		public void SmallResize() {
			TileSizeModeValue = MenuTileDefinitions.TileSizeMode.Small;
			Size size = tileSizeMap[TileSizeModeValue];
			Width = size.Width;
			Height = size.Height;
		}
		#endregion

		/// <summary>
		/// Sets disable or enables visible for view.
		/// </summary>
		public void SetTileVisibility(bool isVisible)
		{
			// The manual notification lets a bound command re-query CanTileCommandExecute, since
			// IsTileActionEnable raises none.
			IsTileActionEnable = isVisible;
			OnPropertyChanged(() => CanTileCommandExecute);
		}
	}
}

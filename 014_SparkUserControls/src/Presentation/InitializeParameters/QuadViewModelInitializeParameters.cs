/*
 * Carries the settings a quad view model starts with: the quad and its mode, the startup stream
 * and time, the buffering location and disk limit, and feature switches. The buffering values come
 * from the app configuration and the rest have fixed defaults. Setting Quad or QuadMode recomputes
 * QuadTileModes, which holds one TileMode per tile of the quad. Each entry is Playback when the
 * mode is Playback and Live otherwise.
 */
using System;
using System.Collections.Generic;
using Spark.Client.Sdk;
using Spark.UserControls.Presentation.InitializeParameters.InitializeParametersResolver;
using Spark.Utils.Extensions;
using Spark.DAL;
using Spark.Utils.Settings;

namespace Spark.UserControls.Presentation.InitializeParameters
{
	public class QuadViewModelInitializeParameters : InitializeParametersResolver.ICanBeResolvedByInitializeParametersResolver
	{
        public QuadViewModelInitializeParameters(IAppConfiguration appConfiguration)
		{
			// Quad is assigned first, which creates QuadTileModes as an empty list. With a null
			// quad no tiles are added, so the list starts empty rather than null.
			Quad = null;
            QuadMode = QuadMode.Live;
			StartupStreamUid = Guid.Empty;
            StartTimeUTC = null;
            PlaybackOnly = false;
			ForceBuffering = false;
            BufferingPath = appConfiguration.BufferingDownloadPath;
            BufferingMinFreeBytesToLeaveOnDisk = appConfiguration.BufferingMinFreeBytesToLeaveOnDisk;
			IsDragAndDropEnabled = true;
            AreAnalyticsEnabled = false;
            AreAlarmsSupported = true;
            IsShowStreamTypeInfoWithRecordingButton = true;
            IsManualRecordingSupported = true;
            ShouldAutoplay = false;
            SelectedControlKeyboardUid = Guid.Empty;
		}

        private IQuad _quad;
        public IQuad Quad
        {
            get
            {
                return _quad;
            }
            // Each assignment replaces the list object, so anyone holding the old QuadTileModes
            // list keeps the old contents.
            set
            {
                _quad = value;

                QuadTileModes = new List<TileMode>();
                UpdateQuadTileModes();
            }
        }

        private QuadMode _quadMode;
        public QuadMode QuadMode 
        {
            get
            {
                return _quadMode;
            }
            set
            {
                _quadMode = value;
                // In LiveAndPlayback the list is left as built for the previous mode. The Quad
                // setter still rebuilds it, and because that mode is not Playback every tile then
                // comes out Live.
                if (_quadMode != QuadMode.LiveAndPlayback)
                {
                    UpdateQuadTileModes();
                }
            }
        }

        public Guid StartupStreamUid { get; set; }

        public DateTime? StartTimeUTC { get; set; }

        public bool PlaybackOnly { get; set; }

        public bool ForceBuffering { get; set; }

        public string BufferingPath { get; set; }

        public ulong BufferingMinFreeBytesToLeaveOnDisk { get; set; }

		public bool IsDragAndDropEnabled { get; set; }

        public bool AreAnalyticsEnabled { get; set; }

        public bool AreAlarmsSupported { get; set; }

        public bool IsShowStreamTypeInfoWithRecordingButton { get; set; }

        public bool IsManualRecordingSupported { get; set; }

        public bool ShouldAutoplay { get; set; }

        public Guid SelectedControlKeyboardUid { get; set; }

        public List<TileMode> QuadTileModes { get; private set; }

        private void UpdateQuadTileModes()
        {
            // QuadTileModes is null only until the Quad setter has run once, and the constructor
            // runs it first.
            if (_quad != null && QuadTileModes != null)
            {
                QuadTileModes.Clear();
                // Example: a quad with 2 rows and 3 columns gives 6 entries, all Playback in
                // Playback mode and all Live in Live mode.
                int totalTiles = _quad.Rows * _quad.Columns;
                TileMode quadMode = _quadMode == QuadMode.Playback ? TileMode.Playback : TileMode.Live;
                for (int i = 0; i < totalTiles; i++)
                {
                    QuadTileModes.Add(quadMode);
                }
            }
        }

		/// <summary>
		/// Builds a one-line description; a null Quad prints as an empty name, and StartTimeUTC
		/// goes through ToDebugInvariantString.
		/// </summary>
		public override string ToString()
		{
			return string.Format("Quad: {0} - QuadMode: {1} - StartTimeUTC:{2} - PlaybackOnly:{3} - ForceBuffering:{4} - BufferingPath:{5} - BufferingMinFreeBytesToLeaveOnDisk:{6}- DragAndDropEnabled:{7} - AreAnalyticsEnabled: {8} - AreAlarmsSupported: {9} - IsShowStreamTypeInfoWithRecordingButton: {10} - IsManualRecordingSupported: {11} - ShouldAutoplay: {12} - SelectedControlKeyboardUid:{13}", 
                (Quad != null) ? (Quad.Name) : string.Empty, QuadMode, StartTimeUTC.ToDebugInvariantString(),
				PlaybackOnly, ForceBuffering, BufferingPath, BufferingMinFreeBytesToLeaveOnDisk, IsDragAndDropEnabled, AreAnalyticsEnabled, 
				AreAlarmsSupported, IsShowStreamTypeInfoWithRecordingButton, IsManualRecordingSupported, ShouldAutoplay, SelectedControlKeyboardUid);
		}
	}
}

using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using log4net;
using Spark.DAL;
using Spark.Localization;
using Spark.UserControls.Behaviour;
using Spark.UserControls.Messaging;
using Spark.Utils;
using Spark.Utils.Extensions;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;

namespace Spark.UserControls
{
    /// <summary>
    /// Base of the contents of a quad tile: toolbars, snapshot save/print and the switch to full screen.
    /// </summary>
    public abstract class AbstractTileBaseViewModel : AbstractDockableViewModel
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(AbstractTileBaseViewModel));

        protected AbstractTileBaseViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            SetInitialPropertyValue(() => IsToolbarVisible, false);
            SetInitialPropertyValue(() => IsToolbarTouchVisible, false);
            SetInitialPropertyValue(() => IsOpenedNavigationTreeView, false);
        }

        public virtual bool IsToolbarVisible
        {
            get { return GetPropertyValue(() => IsToolbarVisible); }
            set { SetPropertyValue(() => IsToolbarVisible, value); }
        }

        public virtual bool IsToolbarTouchVisible
        {
            get { return GetPropertyValue(() => IsToolbarTouchVisible); }
            set { SetPropertyValue(() => IsToolbarTouchVisible, value); }
        }

        public bool IsOpenedNavigationTreeView
        {
            get { return GetPropertyValue(() => IsOpenedNavigationTreeView); }
            set { SetPropertyValue(() => IsOpenedNavigationTreeView, value); }
        }

        /// <summary>The image a snapshot of the tile saves or prints: none unless the tile shows a frame.</summary>
        protected virtual ImageSource SnapshotFrame
        {
            get { return null; }
        }

        public virtual bool CanSaveSnapshot
        {
            get { return SnapshotFrame is BitmapSource; }
        }

        /// <summary>Encodes the tile's frame into the settings' snapshot folder, in the settings' snapshot format.</summary>
        public virtual void SaveSnapshot()
        {
            try
            {
                string folderPath = Spark.DAL.Properties.Settings.Default.SnapshotSaveFolder;
                if (String.IsNullOrWhiteSpace(folderPath))
                {
                    folderPath = ConfigurationExtensions.GetSparkClientConfigurationDirectory(Strings.SparkClientProductName);
                    folderPath = Path.Combine(folderPath, "Snapshot");

                    Spark.DAL.Properties.Settings.Default.SnapshotSaveFolder = folderPath;
                    Spark.DAL.Properties.Settings.Default.Save();
                }
                if (!System.IO.Directory.Exists(folderPath))
                {
                    log.Debug(Strings.CreatingDirectory);
                    System.IO.Directory.CreateDirectory(folderPath);
                    log.Debug(Strings.DirectoryCreated);
                }

                string fileType = string.Empty;
                BitmapEncoder encoder = null;
                switch (Spark.DAL.Properties.Settings.Default.SnapshotSaveFormat)
                {
                    case ImageFileFormat.Bitmap:
                        fileType = "bmp";
                        encoder = new BmpBitmapEncoder();
                        break;
                    case ImageFileFormat.Jpeg:
                        fileType = "jpg";
                        encoder = new JpegBitmapEncoder() { QualityLevel = 100 };
                        break;
                    case ImageFileFormat.Png:
                        fileType = "png";
                        encoder = new PngBitmapEncoder();
                        break;
                    case ImageFileFormat.Gif:
                        fileType = "gif";
                        encoder = new GifBitmapEncoder();
                        break;
                    case ImageFileFormat.Tiff:
                        fileType = "tiff";
                        encoder = new TiffBitmapEncoder();
                        break;
                    case ImageFileFormat.Wmp:
                        fileType = "wdp";
                        encoder = new WmpBitmapEncoder() { QualityLevel = 1, ImageQualityLevel = 1.0f };
                        break;
                }

                var fileName = String.Format("{0}_{1}.{2}", Title, DateTime.Now.ToString("dd_MM_yyyy_HH_mm_ss_fff"), fileType);
                log.Debug(String.Format(Strings.SnapshotSaving, fileName, folderPath));
                using (FileStream stream = new FileStream(Path.Combine(folderPath, fileName), FileMode.Create))
                {
                    encoder.Frames.Add(BitmapFrame.Create(((BitmapSource)SnapshotFrame).CloneCurrentValue()));
                    encoder.Save(stream);
                }

                string successMessage = String.Format(Strings.SnapshotSaved, fileName, folderPath);
                log.Info(successMessage);
                this.broker.Broadcast(this, new ShowMetroMessageBoxInsideWindow(successMessage, Strings.Info, MessageBoxButton.OK, MessageBoxImage.Information));
            }
            catch (Exception ex)
            {
                string errorMessage = String.Format(Strings.SnapshotSaveError, ex.Message);
                log.Error(errorMessage, ex);
                this.broker.Broadcast(this, new ShowMetroMessageBoxInsideWindow(errorMessage, Strings.Error, MessageBoxButton.OK, MessageBoxImage.Error));
            }
        }

        public virtual bool CanPrintSnapshot
        {
            get { return SnapshotFrame is BitmapSource; }
        }

        /// <summary>Prints the tile's frame through the print dialog.</summary>
        public virtual void PrintSnapshot()
        {
            try
            {
                var printDialog = new PrintDialog();
                if (printDialog.ShowDialog() == true)
                {
                    var sp = new StackPanel { Margin = new Thickness(15d) };
                    sp.Children.Add(new Image { Stretch = Stretch.Uniform, Source = ((BitmapSource)SnapshotFrame).CloneCurrentValue() });
                    sp.Measure(new Size(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight));
                    sp.Arrange(new Rect(new Point(0, 0), sp.DesiredSize));
                    printDialog.PrintVisual(sp, Title + " Snapshot");
                }
            }
            catch (Exception ex)
            {
                string errorMessage = String.Format(Strings.PrintError, ex.Message);
                log.Error(errorMessage, ex);
                this.broker.Broadcast(this, new ShowMetroMessageBoxInsideWindow(errorMessage, Strings.Error, MessageBoxButton.OK, MessageBoxImage.Error));
            }
        }

        public virtual bool CanSwitchToFullScreenView
        {
            get { return !IsFullScreen; }
        }

        /// <summary>Asks the client to show this tile in the full-screen window.</summary>
        public virtual void SwitchToFullScreenView(FullScreenBehaviorArgs args)
        {
            if (CanSwitchToFullScreenView)
            {
                this.broker.Broadcast(this, new ActivateFullScreenMapViewRequested(this));
            }
        }
    }
}

/*
 * Backs the view where the user picks a background image and names a new map layer, which goes
 * into a parent folder or, without one, onto the active directory service module. Initialize must
 * run first to store those parents, which the duplicate-name rule and AddMapLayerToRepository
 * read. BrowseFile opens a file dialog, reads the image's size and format from the chosen file and
 * loads a preview through SetImageSource. Validation then requires a unique, non-blank name, a
 * file path and an image of at least 800 by 600 pixels. On success the new layer receives the
 * path, format, size and a canvas scaled to a fixed width, and is announced over the broker before
 * the view closes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Spark.Client.Messaging;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.Interop;
using Spark.Localization;
using Spark.UserControls;
using Spark.UserControls.Messaging;
using Spark.Utils;
using Spark.Utils.Extensions;
using Spark.Utils.Services;

using log4net;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.ComponentModel.Validation;
using Topics.Radical.Observers;
using Topics.Radical.Validation;
using Topics.Radical.Windows.Presentation.ComponentModel;
using Topics.Radical.Windows.Presentation.Messaging;
using Topics.Radical.Windows.Presentation.Services.Validation;
using Topics.Radical.ComponentModel.Windows.Input;

using ValidationBehavior = Topics.Radical.Windows.Presentation.ComponentModel.ValidationBehavior;
using System.Windows.Forms;
using System.Drawing;

namespace Spark.Client.Presentation.VideoMaps
{
    public class NewMapLayerViewModel : AbstractViewModel, ICanBeValidated
    {
        #region CONSTANTS

        /// <summary>
        /// Width given to every new layer's canvas; AddMapLayerToRepository derives the canvas
        /// height from the image's aspect ratio.
        /// </summary>
        public const ushort CANVAS_DEFAULT_WIDTH = 1600;
        /// <summary>
        /// Minimum image size, enforced by the two size rules and shown to the user through
        /// PathMapImageFile.
        /// </summary>
        public const ushort IMAGE_MIN_HEIGHT = 600;
        public const ushort IMAGE_MIN_WIDTH = 800;

        #endregion

        #region Private Fields

        private static readonly ILog log = LogManager.GetLogger(typeof(NewMapLayerViewModel));

        /// <summary>
        /// Created once from the factory; only Initialize uses it, to find the active directory
        /// service module.
        /// </summary>
        private readonly IClientSdk clientSdk;
        /// <summary>
        /// Null until Initialize sets it, or when FindMapFolder returns null; then the module below
        /// is used for creation and the duplicate check.
        /// </summary>
        private IMapFolder parentFolder;
        private IDirectoryServiceModule parentDirectoryServiceModule;

        #endregion

        #region Constructor

        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="broker">The message broker</param>
        /// <param name="dispatcher">The dispatcher</param>
        /// <param name="clientSdkFactory">The client sdk factory</param>
        public NewMapLayerViewModel(
            IMessageBroker broker,
            ISmartDispatcher dispatcher,
            ISystemTouchSupported systemTouchSupported,
            IClientSdkFactory clientSdkFactory,
            ICommonSettingsFactory commonSettingsFactory
            ) : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            clientSdk = clientSdkFactory.Create();
            parentFolder = null;
            parentDirectoryServiceModule = null;

            // Name starts with a localized default, while FileType and both sizes start at
            // Undefined and 0, so the size rules fail until an image has been chosen.
            this.SetInitialPropertyValue(() => this.Name, Strings.NewMapName);
            this.SetInitialPropertyValue(() => this.FileType, ImageFileFormats.Undefined);
            this.SetInitialPropertyValue(() => this.ImageHeight, (ushort)0);
            this.SetInitialPropertyValue(() => this.ImageWidth, (ushort)0);
            var formats = new List<ImageFileFormats>();
            // Enum.GetValues yields one entry per member name, so Distinct drops repeats when two
            // names share a value.
            foreach (var format in Enum.GetValues(typeof(ImageFileFormats)).Cast<ImageFileFormats>().Distinct())
            {
                formats.Add((ImageFileFormats)format);
            }
            this.SetInitialPropertyValue(() => this.FileTypeList, formats);
            this.SetInitialPropertyValue(() => this.FileType, ImageFileFormats.Undefined);

            // A culture switch changes the localized texts, so the properties built from them are
            // re-announced here.
            PropertyObserver.For(this)
                .Observe(vm => vm.SelectedCulture)
                .Changed += (s, e) =>
                {
                    // PathMapImageFile is formatted from a localized string on each read, so a
                    // change notice alone refreshes it.
                    OnPropertyChanged(() => this.PathMapImageFile);
                    var selected = this.FileType;
                    OnPropertyChanged(() => this.FileTypeList);
                    // Setting FileType to some other member and then back raises two change
                    // notices, so a bound selection re-reads the value against the refreshed list;
                    // the final value is the one selected before the switch.
                    this.FileType = this.FileTypeList.FirstOrDefault(qm => qm != selected);
                    this.FileType = selected;
                };
        }

        /// <summary>
        /// Initialize the view-model 
        /// </summary>
        /// <param name="parentUid">The mapfolder that the map layer will be placed</param>
        public void Initialize(Guid parentUid)
        {
            IDirectoryServiceModule local = clientSdk.GetActiveDirectoryServiceModule();
            if (local != null)
            {
                // The module is stored even if this lookup returns null; creation and the
                // duplicate check then use the module.
                parentFolder = local.FindMapFolder(parentUid);
                parentDirectoryServiceModule = local;
                // Returns early, so the warning below shows only when no module is online; in that
                // case both parent fields keep their values and a later add can report failure.
                return;
            }
            var msg = new ShowMetroMessageBoxInsideWindow(Strings.CannotEnterSetupBecauseNoDirectoryServiceModuleIsOnLine, Strings.Error, MessageBoxButton.OK,System.Windows.MessageBoxImage.Warning);
            this.broker.Broadcast(this, msg);
            log.Error("No directory service module is online");
        }

        #endregion


        #region VALIDATION
        
        /// <summary>
        /// Gets the validation service which is responsible for validating the entity.
        /// </summary>
        /// <returns>The validation service associated to the view-model.</returns>
        /// <remarks>
        /// On every property value changed, the validation service is invoked and the rules applied are checked.
        /// </remarks>
        protected override IValidationService GetValidationService()
        {
            // Rules read the parent fields and properties when evaluated, not when built. The size
            // rules compare against the minimums, so the initial zeros fail: a 1024×768 image
            // passes, while 800×599 fails on height only.
            var validator =
                new ValidatorBaseFactory()
                    .CreateValidator<NewMapLayerViewModel>()
                    .AddRule(vm => vm.Name, ctx => (string.IsNullOrWhiteSpace(ctx.Entity.Name)) ? RuleEvaluation.Invalid : RuleEvaluation.Valid, Strings.NameCannotBeEmpty)
                    .AddRule(vm => vm.Name, ctx =>
                    {
                        // Compares the untrimmed name, through IgnoreCaseEquals, only with the
                        // layers of the parent AddMapLayerToRepository would use; with neither
                        // parent set the rule passes.
                        if (parentFolder != null)
                        {
                            if (parentFolder.MapLayers.Any(q => q.Name.IgnoreCaseEquals(ctx.Entity.Name)))
                            {
                                return RuleEvaluation.Invalid;
                            }
                            return RuleEvaluation.Valid;
                        }  
                        if (parentDirectoryServiceModule != null)
                        {
                            if (parentDirectoryServiceModule.MapLayers.Any(q => q.Name.IgnoreCaseEquals(ctx.Entity.Name)))
                            {
                                return RuleEvaluation.Invalid;
                            }
                            return RuleEvaluation.Valid;
                        }
                        return RuleEvaluation.Valid;
                    }, Strings.AMapLayerWithThisNameAlreadyExists)
                    .AddRule(vm => vm.FilePath, ctx => (string.IsNullOrWhiteSpace(ctx.Entity.FilePath)) ? RuleEvaluation.Invalid : RuleEvaluation.Valid, Strings.NameCannotBeEmpty)
                    .AddRule(vm => vm.ImageHeight, ctx => (ctx.Entity.ImageHeight < IMAGE_MIN_HEIGHT) ? RuleEvaluation.Invalid : RuleEvaluation.Valid, Strings.ImageSizeTooSmall)
                    .AddRule(vm => vm.ImageWidth, ctx => (ctx.Entity.ImageWidth < IMAGE_MIN_WIDTH) ? RuleEvaluation.Invalid : RuleEvaluation.Valid, Strings.ImageSizeTooSmall)
                    ;

            return new EntityValidationService<NewMapLayerViewModel>(this, validator);
        }

        #endregion

        #region PROPERTIES

        public string PathMapImageFile
        {
            get
            {
                // Inserts the minimum width and height, 800 and 600, into the localized hint.
                return string.Format(Strings.PathMapImageFile, IMAGE_MIN_WIDTH.ToString(), IMAGE_MIN_HEIGHT.ToString());
            }
        }

        public string Name
        {
            get { return this.GetPropertyValue(() => this.Name); }
            set { this.SetPropertyValue(() => this.Name, value); }
        }

        public string FilePath
        {
            get { return this.GetPropertyValue(() => this.FilePath); }
            set { this.SetPropertyValue(() => this.FilePath, value); }
        }

        /// <summary>
        /// ushort limits the stored size to 0–65535; BrowseFile casts the decoded image size into
        /// it.
        /// </summary>
        public ushort ImageHeight
        {
            get { return this.GetPropertyValue(() => this.ImageHeight); }
            set { this.SetPropertyValue(() => this.ImageHeight, value); }
        }

        public ushort ImageWidth
        {
            get { return this.GetPropertyValue(() => this.ImageWidth); }
            set { this.SetPropertyValue(() => this.ImageWidth, value); }
        }

        public List<ImageFileFormats> FileTypeList
        {
            get { return this.GetPropertyValue(() => this.FileTypeList); }
            // Filled once in the constructor with every distinct ImageFileFormats value.
            set { this.SetPropertyValue(() => this.FileTypeList, value); }
        }

        public ImageFileFormats FileType
        {
            get { return this.GetPropertyValue(() => this.FileType); }
            set { this.SetPropertyValue(() => this.FileType, value); }
        }

        public ImageSource ImageSource
        {
            get { return this.GetPropertyValue(() => this.ImageSource); }
            set { this.SetPropertyValue(() => this.ImageSource, value); }
        }

        public bool ShowValidationErrors
        {
            get { return this.GetPropertyValue(() => ShowValidationErrors); }
            // Only AddMapLayerToRepository changes it, setting it after a failed validation, so
            // errors stay hidden until the first attempt.
            private set { this.SetPropertyValue(() => ShowValidationErrors, value); }
        }

        #endregion

        #region COMMANDS

        #region BrowseFile

        /// <summary>
        /// Gets a value indicating whether this instance can browse for file.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance can browse file; otherwise, <c>false</c>.
        /// </value>
        public bool CanBrowseFile
        {
            // Always enabled; browsing has no precondition.
            get { return true; }
        }

        ///<summary>
        ///Initiates image file selection
        ///</summary>
        public void BrowseFile()
        {
            try
            {
                using (OpenFileDialog dialog = new OpenFileDialog())
                {
                    dialog.CheckFileExists = true;
                    dialog.Multiselect = false;
                    dialog.Filter = "Image files (*.jpg, *.bmp, *.png, ) | *.jpg; *.bmp; *.png";

                    // With no path chosen yet, the dialog opens at the shell location below;
                    // otherwise it starts on the previously chosen file.
                    if (string.IsNullOrWhiteSpace(FilePath))
                    {
                        dialog.InitialDirectory = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}"; // My Computer, a shell folder with no file-system path
                    }
                    else
                    {
                        dialog.FileName = FilePath;
                    }

                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        try
                        {
                            ImageFileFormats imageFormat = ImageFileFormats.Undefined;
                            // Parses the extension, with its dot removed and upper-cased, by enum
                            // member name: "map.png" gives "PNG". A file name with no extension
                            // makes Remove throw, which the inner catch reports as an invalid
                            // image.
                            Enum.TryParse<ImageFileFormats>(Path.GetExtension(dialog.FileName).Remove(0, 1).ToUpper(), out imageFormat);
                            // Image.FromFile decodes the file to get its size and throws for files
                            // it cannot read as images. The using block releases the image right
                            // after, and FilePath is set only once decoding has succeeded.
                            using (Image im = Image.FromFile(dialog.FileName))
                            {
                                this.FilePath = dialog.FileName;
                                this.ImageWidth = (ushort)im.Width;
                                this.ImageHeight = (ushort)im.Height;
                            }
                            this.FileType = imageFormat;
                            SetImageSource(dialog.FileName);
                            OnPropertyChanged(() => this.ImageSource);
                        }
                        catch (Exception)
                        {
                            // An unreadable or non-image file leaves the earlier path, size,
                            // format and preview in place and only shows this message.
                            var msg = new ShowMetroMessageBoxInsideWindow(Strings.InvalidImageFile, Strings.Error, MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                            this.broker.Broadcast(this, msg);
                            return;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Covers failures outside the image handling, such as the dialog itself, and shows
                // the exception text.
                var msg = new ShowMetroMessageBoxInsideWindow(string.Format("Failed to open file. Details: {0}\n.Please try again later.", e.Message),
                                                              Strings.Error, MessageBoxButton.OK,
                                                              System.Windows.MessageBoxImage.Error);
                this.broker.Broadcast(this, msg);
            }
        }

        #endregion

        #region AddMapLayerToRepository

        public bool CanAddMapLayerToRepository
        {
            // Always enabled; AddMapLayerToRepository enforces its rules through validation.
            get { return true; }
        }

        public void AddMapLayerToRepository()
        {
            try
            {
                // Runs every rule from GetValidationService; any failure shows the errors and
                // keeps the view open.
                if (this.Validate(ValidationBehavior.AllChecks))
                {
                    this.ShowValidationErrors = false;

                    IMapLayer newMapLayer = null;
                    // The parent folder comes first and the module second; with neither set,
                    // newMapLayer stays null and the error branch runs.
                    if (parentFolder != null)
                    {
                        newMapLayer = parentFolder.CreateMapLayer(Name);
                    }
                    else if (parentDirectoryServiceModule != null)
                    {
                        newMapLayer = parentDirectoryServiceModule.CreateMapLayer(Name);
                    }

                    if (newMapLayer != null)
                    {
                        // Copies the browsed values onto the layer before it is announced, so
                        // subscribers receive it fully filled in.
                        newMapLayer.BkImagePath = FilePath;
                        newMapLayer.Format = FileType;
                        newMapLayer.ImageWidth = ImageWidth;
                        newMapLayer.ImageHeight = ImageHeight;
                        newMapLayer.CanvasWidth = CANVAS_DEFAULT_WIDTH;
                        // Keeps the image's aspect ratio at the fixed canvas width: an 800×600
                        // image gives 1600 × 600 / 800 = 1200, and 1024×767 gives 1198.4375,
                        // truncated by the cast to 1198. ImageWidth is at least 800 after
                        // validation, so the division is never by zero.
                        newMapLayer.CanvasHeight = (ushort)((double)newMapLayer.CanvasWidth * newMapLayer.ImageHeight / newMapLayer.ImageWidth);

                        // inform subscribers that we have added a new map layer
                        broker.Broadcast(this, new NewMapLayerAdded(newMapLayer));

                        //Close this view
                        broker.Broadcast(this, new CloseViewRequest(this));
                    }
                    else
                    {
                        // inform user there has been an error
                        var msg = new ShowMetroMessageBoxInsideWindow(Strings.FailedToAddNewMapLayerToConfiguration, Strings.Error, MessageBoxButton.OK,
                                                                      MessageBoxImage.Error);
                        this.broker.Broadcast(this, msg);
                        log.Error(Strings.FailedToAddNewMapLayerToConfiguration);

                    }
                }
                else
                {
                    this.ShowValidationErrors = true;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from validation, creation, setting layer properties or broadcasting
                // all show the same message and are logged with the exception; the view stays
                // open.
                var msg = new ShowMetroMessageBoxInsideWindow(Strings.FailedToAddNewMapLayerToConfiguration, Strings.Error, MessageBoxButton.OK,
                                                              MessageBoxImage.Error);
                this.broker.Broadcast(this, msg);
                log.Error(Strings.FailedToAddNewMapLayerToConfiguration, ex);
            }
        }

        #endregion

        #region CloseWindow

        public bool CanCloseWindow
        {
            get { return true; }
        }

        /// <summary>
        /// Escape closes the view through the same request used after a successful add, and creates
        /// nothing.
        /// </summary>
        [KeyBinding(Key.Escape)]
        public void CloseWindow()
        {
            this.broker.Broadcast(this, new CloseViewRequest(this));
        }

        #endregion
        #endregion

        #region PRIVATE METHODS
        /// <summary>
        /// Decodes the preview from the file's bytes held in memory; File.ReadAllBytes closes the
        /// file before decoding, so the bitmap keeps no handle on it. Any failure, such as a
        /// missing file, clears the preview instead of throwing.
        /// </summary>
        private void SetImageSource(string filepath)
        {
            try
            {
                byte[] byteArray = File.ReadAllBytes(filepath);
                BitmapImage bi = new BitmapImage();
                bi.BeginInit();
                bi.StreamSource = new MemoryStream(byteArray);
                bi.EndInit();
                ImageSource = bi;
            }
            catch (Exception)
            {
                ImageSource = null;
            }
        }
        #endregion

        #region Interface ICanBeValidated

        /// <summary>
        /// These explicit interface members forward to the base class, so callers holding
        /// ICanBeValidated run the same rules and receive the same Validated event.
        /// </summary>
        bool ICanBeValidated.Validate()
        {
            return base.Validate();
        }

        bool ICanBeValidated.Validate(ValidationBehavior behavior)
        {
            return base.Validate(behavior);
        }

        event EventHandler ICanBeValidated.Validated
        {
            add { base.Validated += value; }
            remove { base.Validated -= value; }
        }

        #endregion
    }
}

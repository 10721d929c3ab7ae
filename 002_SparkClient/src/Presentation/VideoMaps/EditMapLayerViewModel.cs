/*
 * A WPF view model for editing one map layer's name and background image. Initialize loads the
 * layer's values and its image, BrowseFile lets the user pick a new image, and
 * UpdateMapLayerInRepository validates the fields, copies them back onto the layer and broadcasts
 * change and close messages through the broker. The layer is assigned only in Initialize, and both
 * saving and the duplicate-name rule read it, so Initialize must run first. When a stored MD5 hash
 * does not match the local file, the background is downloaded asynchronously and displayed once
 * the result is marshalled back to the dispatcher.
 */
using log4net;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.ComponentModel.Validation;
using Topics.Radical.ComponentModel.Windows.Input;
using Topics.Radical.Observers;
using Topics.Radical.Validation;
using Topics.Radical.Windows.Presentation.ComponentModel;
using Topics.Radical.Windows.Presentation.Messaging;
using Topics.Radical.Windows.Presentation.Services.Validation;
using Spark.Client.Messaging;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.Localization;
using Spark.UserControls;
using Spark.UserControls.Messaging;
using Spark.Utils;
using Spark.Utils.Extensions;
using Spark.Utils.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Forms;
using Image = System.Drawing.Image;

namespace Spark.Client.Presentation.VideoMaps
{
	public class EditMapLayerViewModel : AbstractViewModel,
        ICanBeValidated, IDataErrorInfo
	{
        # region logs
        private static readonly ILog log = LogManager.GetLogger(typeof(EditMapLayerViewModel));
        # endregion

		# region fields
		private readonly IClientSdk clientSdk;

		/// <summary>
		/// Minimum image size, used both by the validation rules and in the PathMapImageFile hint
		/// text.
		/// </summary>
		public const ushort IMAGE_MIN_HEIGHT = 600;
		public const ushort IMAGE_MIN_WIDTH = 800;
		private IMapFolder parentFolder;
		private IDirectoryServiceModule parentDirectoryServiceModule;
		private IMapLayer mapLayer;
		/// <summary>
		/// Background path captured in Initialize; on save it is compared with FilePath to decide
		/// whether to broadcast MapLayerImageModified.
		/// </summary>
		private string oldImagePath = string.Empty;
		# endregion


		# region constructors
		public EditMapLayerViewModel(IMessageBroker broker, ISmartDispatcher dispatcher,
											ISystemTouchSupported systemTouchSupported, IClientSdkFactory clientSdkFactory,
											ICommonSettingsFactory commonSettingsFactory)
			: base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
		{
			clientSdk = clientSdkFactory.Create();
			oldImagePath = string.Empty;
			parentFolder = null;
			parentDirectoryServiceModule = null;
			IsBusy = false;

			SetInitialPropertyValue(() => Name, Strings.NewMapName);
			SetInitialPropertyValue(() => FileType, ImageFileFormats.BMP);
			SetInitialPropertyValue(() => ImageHeight, (UInt16)0);
			SetInitialPropertyValue(() => ImageWidth, (UInt16)0);
			SetInitialPropertyValue(() => IsBusy, false);
			SetInitialPropertyValue(() => BusyMessage, Strings.LoadingPleaseWait);

			var fileFormats = new List<ImageFileFormats>();
			// Enum.GetValues returns one entry per named member, so Distinct keeps each underlying
			// value once even when two members share a value.
			foreach (ImageFileFormats quadMonitor in Enum.GetValues(typeof(ImageFileFormats)).Cast<ImageFileFormats>().Distinct())
			{
			
				fileFormats.Add(quadMonitor);
			}
			SetInitialPropertyValue(() => FileTypeList, fileFormats);
			SetInitialPropertyValue(() => FileType, ImageFileFormats.BMP);

			// On a culture change, the localized hint and format list are re-raised. FileType is
			// set to a different format and then back, so a bound selector sees two changes and
			// redraws the selection with the new text.
			PropertyObserver.For(this).Observe(vm => vm.SelectedCulture).Changed +=
				(s, e) =>
				{
					this.OnPropertyChanged(() => PathMapImageFile);
					var selected = FileType;
					this.OnPropertyChanged(() => FileTypeList);
					this.FileType = FileTypeList.FirstOrDefault(qm => qm != selected);
					this.FileType = selected;
				};
		}
		# endregion


		# region properties		
		public string PathMapImageFile
		{
			// The width is passed as the first format argument and the height as the second,
			// giving 800 and 600.
			get { return string.Format(Strings.PathMapImageFile, EditMapLayerViewModel.IMAGE_MIN_WIDTH.ToString(), EditMapLayerViewModel.IMAGE_MIN_HEIGHT.ToString()); }
		}
		/// <summary>
		/// Used as the sender of the message-box requests this view model raises.
		/// </summary>
		public object  Sender
		{
			get { return GetPropertyValue(() => Sender); }
			set { SetPropertyValue(() => Sender, value); }
		}

		public string Name
		{
			get { return GetPropertyValue(() => Name); }
			set { SetPropertyValue(() => Name, value); }
		}

		public string FilePath
		{
			get { return GetPropertyValue(() => FilePath); }
			set { SetPropertyValue(() => FilePath, value); }
		}

		public UInt16 ImageHeight
		{
			get { return GetPropertyValue(() => ImageHeight); }
			set { SetPropertyValue(() => ImageHeight, value); }
		}

		public UInt16 ImageWidth
		{
			get { return GetPropertyValue(() => ImageWidth); }
			set { SetPropertyValue(() => ImageWidth, value); }
		}

		public List<ImageFileFormats> FileTypeList
		{
			get { return GetPropertyValue(() => FileTypeList); }
			set { SetPropertyValue(() => FileTypeList, value); }
		}

		public ImageFileFormats FileType
		{
			get { return GetPropertyValue(() => FileType); }
			set { SetPropertyValue(() => FileType, value); }
		}

		public ImageSource ImageSource
		{
			get { return GetPropertyValue(() => ImageSource); }
			set { SetPropertyValue(() => ImageSource, value); }
		}

		public bool IsBusy
		{
			get { return GetPropertyValue(() => IsBusy); }
			set { SetPropertyValue(() => IsBusy, value); }
		}

		public string BusyMessage
		{
			get { return GetPropertyValue(() => BusyMessage); }
			set { SetPropertyValue(() => BusyMessage, value); }
		}
		# endregion

		# region commands
		public bool ShowValidationErrors
		{
			get { return GetPropertyValue(() => ShowValidationErrors); }
			private set { SetPropertyValue(() => ShowValidationErrors, value); }
		}

		# region file browse
		public bool CanBrowseFile
		{
			get { return true; }
		}
		public void BrowseFile()
		{
			try
			{
			    using (var ofd = new OpenFileDialog())
			    {
			        ofd.CheckFileExists = true;
			        ofd.Multiselect = false;
			        ofd.Filter = "Image files (*.jpg, *.bmp, *.png, ) | *.jpg; *.bmp; *.png";
			        if (string.IsNullOrWhiteSpace(FilePath))
			        {
			            ofd.InitialDirectory = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}"; // My Computer, a shell folder with no file-system path
			        }
			        else
			        {
			            // Preselects the current image so the dialog opens beside it.
			            ofd.FileName = FilePath;
			        }
			        if (ofd.ShowDialog() == DialogResult.OK)
			        {

			            try
			            {
			                // The image is disposed as soon as its size is read, which releases
			                // the file.
			                using (var image = Image.FromFile(ofd.FileName))
			                {
			                // A new layer starts at 0x0, so any real image triggers this prompt;
			                // an image matching the current size is accepted silently.
			                if (image.Height != ImageHeight || image.Width != ImageWidth)
			                {
			                    var showMsg =
			                        new ShowMetroMessageBoxInsideWindow(Strings.MapImageChangeScaling, Strings.Question,
			                                                            MessageBoxButton.YesNo,
			                                                            MessageBoxImage.Question);
			                    broker.Dispatch(Sender, showMsg);
			                    // The answer is read straight after Dispatch, so the dispatch must
			                    // finish with the user's choice before returning.
			                    if (showMsg.Result == MessageBoxResult.No)
			                    {
			                        return;
			                    }
			                }
			                var result = ImageFileFormats.BMP;
			                // The dot is stripped and the text upper-cased, so ".png" is parsed as
			                // "PNG".
			                Enum.TryParse(Path.GetExtension(ofd.FileName).Remove(0, 1).ToUpper(), out result);

			                FilePath = ofd.FileName;
			                // The casts are unchecked, so a dimension above 65535 would wrap; for
			                // example, 70000 becomes 4464.
			                ImageWidth = (ushort)image.Width;
			                ImageHeight = (ushort)image.Height;
			                FileType = result;

			                // The chosen path is absolute, so the Path.Combine inside
			                // SetImageSource returns it unchanged and the file loads from where
			                // the user picked it.
			                SetImageSource(ofd.FileName);
			                // Raised explicitly so the preview refreshes even when the property
			                // store raises no change.
			                this.OnPropertyChanged(() => ImageSource);
			                }

			            }
			            catch (Exception)
			            {
			                // Reached when the file cannot be decoded as an image or its extension
			                // cannot be processed.
			                var showMsg = new ShowMetroMessageBoxInsideWindow(Strings.InvalidImageFile, Strings.Error,
			                                                               MessageBoxButton.OK,
			                                                               MessageBoxImage.Error);
			                broker.Broadcast(Sender, showMsg);
			            }
			        }
			    }
			}
			catch (Exception ex)
			{
				// Catches failures of the dialog itself, outside the image-loading block.
				var showMsg = new ShowMetroMessageBoxInsideWindow(string.Format("Failed to open file. Details: {0}\n.Please try again later.", ex.Message), Strings.Error, MessageBoxButton.OK, MessageBoxImage.Error);
				broker.Broadcast(Sender, showMsg);
			}
		}
		# endregion

		# region update map layer in repository
		public bool CanUpdateMapLayerInRepository
		{
			get { return true; }
		}

		public void UpdateMapLayerInRepository()
		{
			try
			{
				// Passing TriggerValidationErrorsChangedEvent makes the bound fields show their
				// errors when validation fails.
				if (Validate(ValidationBehavior.TriggerValidationErrorsChangedEvent))
				{
					mapLayer.Name = Name;
					mapLayer.BkImagePath = FilePath;
					mapLayer.Format = FileType;
					mapLayer.ImageHeight = ImageHeight;
					mapLayer.ImageWidth = ImageWidth;
					// An empty hash makes CheckImage skip the hash check and download on the next
					// Initialize, loading the local file directly.
					mapLayer.BkImageHash = new byte[0];

					this.ShowValidationErrors = false;

					if (oldImagePath != FilePath)
					{
						// Sent only when the image path differs from the one loaded in Initialize;
						// a rename alone does not send it.
						broker.Broadcast(this, new MapLayerImageModified(mapLayer));
					}
					broker.Broadcast(this, new MapLayerModified(mapLayer));
                    broker.Broadcast(this, new HierarchicalItemChanged(mapLayer));
					// The close request is broadcast last, after every change message.
					broker.Broadcast(this, new CloseViewRequest(this));
				}
				else
				{
					this.ShowValidationErrors = true;
				}
			}
			catch (Exception ex)
			{
				broker.Broadcast(
					Sender,
					new ShowMetroMessageBoxInsideWindow(
						Strings.FailedToUpdateQuadInConfiguration,
						Strings.Error,
						MessageBoxButton.OK,
						MessageBoxImage.Error
					)
				);
				log.Error(Strings.FailedToAddNewQuadToConfiguration, ex);
			}
		}
		# endregion

		# region close window command
		public bool CanCloseWindow
		{
			get
			{
				return true;
			}
		}
		/// <summary>
		/// Escape closes the view without saving anything.
		/// </summary>
		[KeyBinding(Key.Escape)]
		public void CloseWindow()
		{
			broker.Broadcast(
				this,
				new CloseViewRequest(this)
			);
		}

		/// <summary>
		/// Resolves the parent folder from parentUid and copies the layer's values into the bound
		/// properties. A null layer yields an empty form. If no directory service module is online,
		/// nothing is loaded and the layer stays unset.
		/// </summary>
		public void Initialize(Guid parentUid, IMapLayer mapLayer)
		{
			var module = clientSdk.GetActiveDirectoryServiceModule();

			if (module != null)
			{
				parentFolder = module.FindMapFolder(parentUid);
				parentDirectoryServiceModule = module;
				
				this.mapLayer = mapLayer;

				if (this.mapLayer != null)
				{
					Name = this.mapLayer.Name;
					FilePath = this.mapLayer.BkImagePath;
					FileType = this.mapLayer.Format;
					ImageHeight  = this.mapLayer.ImageHeight;
					ImageWidth   = this.mapLayer.ImageWidth;
					oldImagePath = this.mapLayer.BkImagePath;
					// An empty background path means there is nothing to load, so the preview is
					// cleared.
					if (mapLayer.BkImagePath != string.Empty)
					{
						CheckImage(mapLayer.BkImagePath, mapLayer.BkImageHash);
					}
					else
					{
						ImageSource = null;
					}
				}
				else
				{
					ImageSource = null;
					Name = string.Empty;
				}
				// Raised explicitly so the preview binding updates whichever branch was taken.
				this.OnPropertyChanged(() => ImageSource);
			}
			else
			{
				ShowMetroMessageBoxInsideWindow showMsg = 
					new ShowMetroMessageBoxInsideWindow(
						Strings.CannotEnterSetupBecauseNoDirectoryServiceModuleIsOnLine,
						Strings.Error,
						MessageBoxButton.OK,
						MessageBoxImage.Warning
					);
					broker.Broadcast(Sender, showMsg);
				log.Error("No directory service module is online");
			}
		}
		/// <summary>
		/// Downloads the background only when a hash exists and the local copy is missing or fails
		/// the hash check. For example, hash length 16 with a missing file means a download, while
		/// hash length 0 means the local file loads without any check.
		/// </summary>
		private void CheckImage(string imagePath, byte[] hash)
		{
			if (hash.Length != 0
				&& (!File.Exists(Path.Combine(ConfigurationExtensions.GetSparkConfigurationMapsDirectory(), imagePath))
				|| !HashIsValid(Path.Combine(ConfigurationExtensions.GetSparkConfigurationMapsDirectory(), imagePath), hash))
				)
			{
				IsBusy = true;
				// The continuation may run off the UI thread, so SafeAccess marshals the property
				// updates back to the dispatcher.
				mapLayer.DownloadBkg(Path.Combine(ConfigurationExtensions.GetSparkConfigurationMapsDirectory(), mapLayer.BkImagePath))
					.ContinueWith(t =>
					{
						dispatcher.SafeAccess(() =>
						{
							// A download counts as successful only when the command was sent and
							// an answer came back; otherwise an error is shown and the preview
							// cleared.
							if (!t.Result.CommandSent || !t.Result.AnswerReceived)
							{
								var showMsg = new ShowMetroMessageBoxInsideWindow(mapLayer.Name + ": " + Strings.ErrorDownloadFile, Strings.Info, MessageBoxButton.OK, MessageBoxImage.Error);
								broker.Dispatch(this, showMsg);
								ImageSource = null;
							}
							else
							{
								SetImageSource(mapLayer.BkImagePath);
							}
							// Cleared in both branches so the busy overlay always ends after the
							// download completes.
							IsBusy = false;
						});
					});
			}
			else
			{
				SetImageSource(mapLayer.BkImagePath);
			}

		}
		/// <summary>
		/// Computes the MD5 of the file's bytes and compares it byte by byte with the stored hash.
		/// Any read error returns false, which in CheckImage leads to a fresh download.
		/// </summary>
		private bool HashIsValid(string pathFile, byte[] hash)
		{
			try
			{
				var imageBytes = File.ReadAllBytes(Path.Combine(ConfigurationExtensions.GetSparkConfigurationMapsDirectory(), pathFile));

				byte[] data;
				using (var md5 = MD5.Create())
				{
					data = md5.ComputeHash(imageBytes);
				}
				if (hash.SequenceEqual(data))
				{
					return true;
				}
			}
			catch (Exception)
			{
			}
			return false;
		}

	    /// <summary>
	    /// Reads the whole file into a MemoryStream so the BitmapImage does not hold the file open.
	    /// Any failure leaves the preview empty rather than throwing.
	    /// </summary>
	    private void SetImageSource(string filepath)
	    {
	        try
	        {
	            var imageBytes =
	                File.ReadAllBytes(Path.Combine(ConfigurationExtensions.GetSparkConfigurationMapsDirectory(), filepath));
	            var bi = new BitmapImage();
	            bi.BeginInit();
	            bi.StreamSource = new MemoryStream(imageBytes);
	            bi.EndInit();
	            ImageSource = bi;
	        }
	        catch (Exception)
	        {
	            ImageSource = null;
	        }
	    }
		# endregion

	    #region ICanBeValidated

	    /// <summary>
	    /// Explicit interface members forward to the base class validation, so external callers
	    /// reach the same rules.
	    /// </summary>
	    bool ICanBeValidated.Validate()
	    {
	        return Validate();
	    }

	    bool ICanBeValidated.Validate(ValidationBehavior behavior)
	    {
	        return Validate(behavior);
	    }

	    event EventHandler ICanBeValidated.Validated
	    {
	        add { Validated += value; }
	        remove { Validated -= value; }
	    }

	    #endregion

	    #endregion

	    #region validators
	    /// <summary>
	    /// Builds the rules that Validate runs: a non-blank name that is unique among its siblings,
	    /// a non-blank file path, and a minimum image size.
	    /// </summary>
	    protected override IValidationService GetValidationService()
		{

			IValidator<EditMapLayerViewModel> validator = new ValidatorBaseFactory().CreateValidator<EditMapLayerViewModel>()
				.AddRule(vm => vm.Name, ctx =>
					{
						if (string.IsNullOrWhiteSpace(ctx.Entity.Name))
						{
							return RuleEvaluation.Invalid;
						}
						else
						{
							return RuleEvaluation.Valid;
						}
					}, Strings.NameCannotBeEmpty)
				.AddRule(vm => vm.Name, ctx =>
					{
						// The parent folder's layers are checked when a folder was found;
						// otherwise all of the module's layers are checked, and with neither the
						// name passes.
						if (parentFolder != null)
						{
							// The comparison ignores case and skips the layer being edited by Uid,
							// so keeping its own name passes while "Floor1" clashes with an
							// existing "FLOOR1".
							if (parentFolder.MapLayers.Any(q => q.Name.IgnoreCaseEquals(ctx.Entity.Name) && q.Uid != ctx.Entity.mapLayer.Uid))
							{
								return RuleEvaluation.Invalid;
							}
							else
							{
								return RuleEvaluation.Valid;
							}
						}
						else if (parentDirectoryServiceModule != null)
						{
							if (parentDirectoryServiceModule.MapLayers.Any(q => q.Name.IgnoreCaseEquals(ctx.Entity.Name) && q.Uid != ctx.Entity.mapLayer.Uid))
							{
								return RuleEvaluation.Invalid;
							}
							else
							{
								return RuleEvaluation.Valid;
							}
						}
						else
						{
							return RuleEvaluation.Valid;
						}
					}, Strings.AMapLayerWithThisNameAlreadyExists)
				.AddRule(vm => vm.FilePath, ctx =>
				{
					if (string.IsNullOrWhiteSpace(ctx.Entity.FilePath))
					{
						return RuleEvaluation.Invalid;
					}
					else
					{
						return RuleEvaluation.Valid;
					}
				}, Strings.NameCannotBeEmpty)
				.AddRule(vm => vm.ImageHeight, ctx =>
				{
					// Height and width are checked separately, so a 799x600 image fails only the
					// width rule.
					if (ctx.Entity.ImageHeight < IMAGE_MIN_HEIGHT)
					{
						return RuleEvaluation.Invalid;
					}
					else
					{
						return RuleEvaluation.Valid;
					}
				}, Strings.ImageSizeTooSmall)
				.AddRule(vm => vm.ImageWidth, ctx =>
				{
					if (ctx.Entity.ImageWidth < IMAGE_MIN_WIDTH)
					{
						return RuleEvaluation.Invalid;
					}
					else
					{
						return RuleEvaluation.Valid;
					}
				}, Strings.ImageSizeTooSmall);

            // Ties the rules to this instance so IDataErrorInfo lookups and Validate use them.
            return new EntityValidationService<EditMapLayerViewModel>(this, validator);
		}
		# endregion
	}
}

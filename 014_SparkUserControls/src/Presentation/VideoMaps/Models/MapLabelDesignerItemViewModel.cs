/*
 * A designer view model for one text label on a video-map layer. It mirrors each edit of text,
 * font, style, colour, position and rotation into the wrapped IMapLabel resource. It keeps the
 * label's on-screen box inside the parent MapLayerViewModel. The constructor registers change
 * handlers and property observers. Initialize(label, parent, ...) must then be called before use,
 * because every handler reads Resource and ParentLayerViewModel. Width and Height are never set
 * directly by the user. They are recomputed from the text and font through GetWidth/MeasureText
 * and the font's line spacing whenever a typographic property changes.
 */
using System;
using System.Globalization;
using System.Linq.Expressions;

using Spark.Client.Sdk;
using Spark.DAL;
using Spark.Utils;
using Spark.Utils.Services;

using Topics.Radical.Observers;

using Topics.Radical.ComponentModel.Messaging;

using System.Windows;
using System.Windows.Media;

namespace Spark.UserControls.Presentation.VideoMaps.Models
{
    /// <summary>
    /// Class MapLabelDesignerItemViewModel.
    /// </summary>
    public class MapLabelDesignerItemViewModel : MapItemRoteableDesignerViewModel
    {
        #region Private Fields

        /// <summary>
        /// Log instance
        /// </summary>
        private static readonly log4net.ILog log =
            log4net.LogManager.GetLogger(typeof(MapLabelDesignerItemViewModel));

        /// <summary>
        /// Set once by Dispose; after that WidthInputTextBox stops recomputing and returns 0.
        /// </summary>
        private bool disposed;

        #endregion


        #region Contructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MapLabelDesignerItemViewModel"/> class.
        /// </summary>
        /// <param name="broker">The broker.</param>
        /// <param name="dispatcher">The dispatcher.</param>
        /// <param name="systemTouchSupported">The system touch supported.</param>
        /// <param name="commonSettingsFactory">The common settings factory.</param>
        public MapLabelDesignerItemViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            log.Info("Building MapLabelDesignerItemViewModel");
            disposed = false;
            #region Initialization of properties MetaData

            // define initial value
            SetInitialPropertyValue(() => IsMoveable, true);
            // Labels move and rotate but do not resize, since their width and height are derived
            // from text and font. They start in display mode: read-only, edit box hidden, outlined
            // block shown. The IsSelected observer flips these together.
            SetInitialPropertyValue(() => IsResizeable, false);
            SetInitialPropertyValue(() => IsRoteable, true);
            SetInitialPropertyValue(() => Decorations, new TextDecorationCollection());
            SetInitialPropertyValue(() => IsOutlinedBlockVisible, true);
            SetInitialPropertyValue(() => IsReadOnly, false);
            SetInitialPropertyValue(() => IsVisibleEdit, false);

            // A new text is committed to the resource only if its measured width fits strictly
            // inside the layer. Otherwise Text is set back to the old value, so the resource keeps
            // the previous string. Example: a layer 800 wide and text measuring 130 gives 130 + 70
            // = 200, which is accepted.
            GetPropertyMetadata(() => Text)
               .OnChanged(pcv =>
               {
                   double width = GetWidth(pcv.NewValue);
                   if (width < ((MapLayerViewModel)ParentLayerViewModel).Width)
                   {
                       Resource.Text = pcv.NewValue;
                       Width = width;
                       OnPropertyChanged(() => WidthInputTextBox);
                       OnPropertyChanged(() => Width);
                   }
                   else
                   {
                       Text = pcv.OldValue;
                   }
               });

            GetPropertyMetadata(() => Bold)
               .OnChanged(pcv =>
               {
                   if (pcv.NewValue)
                   {
                       FontWeight = FontWeights.Bold;
                   }
                   else
                   {
                       FontWeight = FontWeights.Normal;
                   }
                   Resource.Bold = pcv.NewValue;
                   OnPropertyChanged(() => FontWeight);
                  
                   // FontWeight is updated before re-measuring because GetWidth reads the current
                   // FontWeight. Reversing the order would measure with the previous weight.
                   Width = GetWidth(Text);
                   OnPropertyChanged(() => Width);
               });

            GetPropertyMetadata(() => Italic)
               .OnChanged(pcv =>
               {
                   if (pcv.NewValue)
                   {
                       FontStyle = FontStyles.Italic;
                   }
                   else
                   {
                       FontStyle = FontStyles.Normal;
                   }
                   // Same pattern as Bold: the style is set first so the following GetWidth
                   // measures italic glyphs.
                   Resource.Italic = pcv.NewValue;
                   OnPropertyChanged(() => FontStyle);

                   Width = GetWidth(Text);
                   OnPropertyChanged(() => Width);
               });

            GetPropertyMetadata(() => Underlined)
                .OnChanged(pcv =>
                {
                    if (pcv.NewValue)
                    {
                        // A new collection is assigned on each change rather than mutating the
                        // existing one, so the Decorations notification carries a different
                        // instance.
                        Decorations = new TextDecorationCollection();
                        Decorations.Add(TextDecorations.Underline);
                    }
                    else
                    {
                        Decorations = new TextDecorationCollection();
                    }

                    Resource.Underlined = pcv.NewValue;
                    OnPropertyChanged(() => Decorations);

                    Width = GetWidth(Text);
                    OnPropertyChanged(() => Width);
                });

            GetPropertyMetadata(() => Outlined)
                .OnChanged(pcv =>
                {
                    // Outlined is held as a double in the view model; Convert.ToBoolean maps 0 to
                    // false and any other value to true.
                    Resource.Outlined = Convert.ToBoolean(pcv.NewValue);
                    OnPropertyChanged(() => Outlined);
                });

            GetPropertyMetadata(() => FontSize)
                .OnChanged(pcv =>
                    {
                        // -1 is treated as a "no size" value and ignored, leaving the resource,
                        // Height and Width untouched. Any other negative or non-integral size is
                        // rounded by Convert.ToUInt16, which throws OverflowException outside
                        // 0..65535.
                        if (pcv.NewValue == -1)
                        {
                            return;
                        }
                        Resource.FontSize = Convert.ToUInt16(pcv.NewValue);
                        // Height is the font size times the family's line spacing, rounded up,
                        // plus 10. Example: size 20 with line spacing 1.2 gives ceiling(24) + 10 =
                        // 34.
                        Height = Math.Ceiling(pcv.NewValue * FontFamily.LineSpacing) + 10; // last number corresponds to hard code size 

                        OnPropertyChanged(() => FontSize);
                        OnPropertyChanged(() => Height);

                        Width = GetWidth(Text);
                        OnPropertyChanged(() => Width);
                    });

            GetPropertyMetadata(() => FontFamilyName)
                .OnChanged(pcv =>
                    {
                        // A null family name is ignored, so the previous FontFamily and sizes stay
                        // in effect.
                        if (pcv.NewValue == null)
                        {
                            return;
                        }
                        Resource.FontFamilyName = pcv.NewValue;
                        // FontFamily must be replaced before Height and Width are recomputed,
                        // since both read FontFamily (line spacing and glyph metrics).
                        FontFamily = new FontFamily(pcv.NewValue);
                        Height = Math.Ceiling(FontSize * FontFamily.LineSpacing) + 10;

                        OnPropertyChanged(() => FontFamily);
                        OnPropertyChanged(() => Height);

                        Width = GetWidth(Text);
                        OnPropertyChanged(() => Width);
                    });

            GetPropertyMetadata(() => Foreground)
                .OnChanged(pcv =>
                    {
                        // One colour drives the resource, the text brush and the rotate grip, so
                        // the grip always matches the label's text colour.
                        Resource.ForegroundColor = pcv.NewValue;
                        ForegroundBrush = new SolidColorBrush(pcv.NewValue);
                        RotateGripColor = pcv.NewValue;
                        OnPropertyChanged(() => ForegroundBrush);
                    });
            #endregion

            #region Limitations over the Top

            PropertyObserver
                .For(this).Observe(vm => vm.Top)
                .PropertyChanged += (s, e) =>
                {
                    // Top is clamped to the range from -1 to layer height - Height - 1. Example:
                    // layer height 500 and Height 34 give a maximum of 465. The stored Y is
                    // rounded to Int16 by Convert.ToInt16, with halves going to the even
                    // neighbour.
                    var newValue = Top;
                    if (newValue < -1)
                    {
                        newValue = -1;
                    }
                    if (newValue > ((MapLayerViewModel)ParentLayerViewModel).Height - Height - 1)
                    {
                        newValue = ((MapLayerViewModel)ParentLayerViewModel).Height - Height - 1;
                    }
                    Top = newValue;
                    Resource.Position = new Point(Resource.Position.X, Convert.ToInt16(newValue));

                };
            #endregion


            #region Limitations over the Left

            PropertyObserver
                .For(this).Observe(vm => vm.Left)
                .PropertyChanged += (s, e) =>
                {
                    // Three cases follow. Left below 1 is raised to 1. A label at least as wide as
                    // the layer is pinned to 1 and returns before Resource.Position is written. A
                    // right edge past the layer is pulled back so it touches it. Example: layer
                    // 800, Width 200, Left 700 gives Left 600.
                    var newValue = Left;
                    if (newValue < 1)
                    {
                        newValue = 1;
                        Left = newValue;
                    }
                    else if (Width >= ((MapLayerViewModel)ParentLayerViewModel).Width)
                    {
                        Left = 1;
                        return;
                    }
                    else if (newValue > ((MapLayerViewModel)ParentLayerViewModel).Width - Width)
                    {
                        newValue = ((MapLayerViewModel)ParentLayerViewModel).Width - Width;
                        Left = newValue;
                    }

                    Resource.Position = new Point(Convert.ToInt16(newValue), Resource.Position.Y);
                };
            #endregion

            PropertyObserver.For(this).Observe(vm => vm.IsSelected).PropertyChanged += (s, e) =>
                                                                                        {

                                                                                            // Selecting a label makes it editable and shows the
                                                                                            // edit box while hiding the outlined block;
                                                                                            // deselecting reverses all three. Width is
                                                                                            // re-measured because selection toggles which parts
                                                                                            // are shown.
                                                                                            IsReadOnly = !IsSelected;
                                                                                            IsVisibleEdit = IsSelected;
                                                                                            IsOutlinedBlockVisible = !IsVisibleEdit;

                                                                                            Width = GetWidth(Text);

                                                                                            OnPropertyChanged(() => IsReadOnly);
                                                                                            OnPropertyChanged(() => IsVisibleEdit);
                                                                                            OnPropertyChanged(() => IsOutlinedBlockVisible);
                                                                                            OnPropertyChanged(() => ForegroundBrush);

                                                                                            OnPropertyChanged(() => Width);
                                                                                        };

            #region Limitations over the Width

            PropertyObserver
                .For(this).Observe(vm => vm.Width)
                .PropertyChanged += (s, e) =>
                    {
                        // Width changes can move Left. Below 1, Left resets to 1. At or beyond the
                        // layer width, Width is capped to the layer width and Left set to 1. If
                        // the right edge overflows, Left shifts left. Example: layer 800, Left
                        // 700, Width 200 gives Left 600. WidthInputTextBox is re-raised in every
                        // case.
                        var newValue = Width;

                        if (newValue < 1)
                        {
                            Left = 1;
                            Resource.Position = new Point(Convert.ToInt16(Left), Resource.Position.Y);
                        }
                        else if (newValue >= ((MapLayerViewModel)ParentLayerViewModel).Width)
                        {
                            Left = 1;
                            Width = ((MapLayerViewModel)ParentLayerViewModel).Width;
                            Resource.Position = new Point(1, Resource.Position.Y);
                        }
                        else if (newValue > ((MapLayerViewModel)ParentLayerViewModel).Width - Left)
                        {
                            Left = ((MapLayerViewModel)ParentLayerViewModel).Width - newValue;
                            Resource.Position = new Point(Convert.ToInt16(Left), Resource.Position.Y);
                        }
                        OnPropertyChanged(() => WidthInputTextBox);
                    };

            #endregion
            PropertyObserver
                .For(this).Observe(vm => vm.RotationAngle)
                .PropertyChanged += (s, e) =>
                    {
                        // The angle is stored in the resource rounded to the nearest Int16 by
                        // Convert.ToInt16.
                        Resource.RotationAngle = Convert.ToInt16(RotationAngle);

                    };

       }

        /// <summary>
        /// Initialize label
        /// </summary>
        /// <param name="label">The label.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="parentObjectvm">The parentobjectvm.</param>
        public void Initialize(IMapLabel label, IMapLayerViewModel parent, MapItemSelectableDesignerBaseViewModel parentObjectvm = null)
        {
            // Order matters here. The base Initialize supplies ParentLayerViewModel, and Resource
            // must be assigned before the private Initialize reads it. Without either, the casts
            // and Resource accesses there fail.
            Initialize(parent, parentObjectvm);
            Resource = label;
            Initialize();
        }

        /// <summary>
        /// Copies the resource into view-model properties. Text, FontSize and FontFamily come first
        /// because the position correction below measures the text with them. Width is set last,
        /// after FontWeight and FontStyle are known.
        /// </summary>
        private void Initialize()
        {
            #region Initialization of properties values

            SetInitialPropertyValue(() => Text, Resource.Text);
            SetInitialPropertyValue(() => FontSize, (float)Resource.FontSize);
            SetInitialPropertyValue(() => FontFamily, new FontFamily(Resource.FontFamilyName));

            #region Set position
            // When the layer width is non-zero and the label's right edge would pass it, X is
            // moved so the label ends at the layer edge. Example: layer 800, X 750, width 120
            // gives X 680. A zero layer width skips this correction.
            if (Resource.Position.X + GetWidth(Resource.Text) > (((MapLayerViewModel)ParentLayerViewModel).Width) &&
               (((MapLayerViewModel)ParentLayerViewModel).Width != 0))
            {
                Resource.Position = new Point(((MapLayerViewModel)ParentLayerViewModel).Width - GetWidth(Resource.Text), Resource.Position.Y);
            }

            // Same correction vertically, using the same height formula as the FontSize handler.
            // Example: layer height 500, Y 480, font 20 with spacing 1.2 gives a height of 34, so
            // Y becomes 466.
            if (Resource.Position.Y + Math.Ceiling(Resource.FontSize * FontFamily.LineSpacing) + 10 > (((MapLayerViewModel)ParentLayerViewModel).Height)
                && (((MapLayerViewModel)ParentLayerViewModel).Height != 0))
            {
                Resource.Position = new Point(Resource.Position.X, ((MapLayerViewModel)ParentLayerViewModel).Height - Math.Ceiling(Resource.FontSize * FontFamily.LineSpacing) - 10);
            }

            SetInitialPropertyValue(() => Top, Resource.Position.Y);
            SetInitialPropertyValue(() => Left, Resource.Position.X);
            SetInitialPropertyValue(() => RotationAngle, Resource.RotationAngle);
            #endregion

            SetInitialPropertyValue(() => Alias, Resource.Alias);
            SetInitialPropertyValue(() => Bold, Resource.Bold);
            SetInitialPropertyValue(() => Italic, Resource.Italic);
            SetInitialPropertyValue(() => Underlined, Resource.Underlined);
            // The stored flag becomes 1.0 or 0.0 for the double-typed Outlined property.
            SetInitialPropertyValue(() => Outlined, Convert.ToDouble(Resource.Outlined));
            SetInitialPropertyValue(() => Foreground, Resource.ForegroundColor);
            SetInitialPropertyValue(() => ForegroundBrush, new SolidColorBrush(Foreground));
            SetInitialPropertyValue(() => FontFamilyName, Resource.FontFamilyName);
            SetInitialPropertyValue(() => Height, Math.Ceiling(FontSize * FontFamily.LineSpacing) + 10); // hard code pixels
            RotateGripColor = Foreground;
            if (Bold)
            {
                SetInitialPropertyValue(() => FontWeight, FontWeights.Bold);
            }
            else
            {
                SetInitialPropertyValue(() => FontWeight, FontWeights.Normal);
            }

            if (Italic)
            {
                SetInitialPropertyValue(() => FontStyle, FontStyles.Italic);
            }
            else
            {
                SetInitialPropertyValue(() => FontStyle, FontStyles.Normal);
            }

            if (Underlined)
            {
                // The collection was created as the initial Decorations value in the constructor,
                // so underline is added to it in place here.
                Decorations.Add(TextDecorations.Underline);
            }

            SetInitialPropertyValue(() => Width, GetWidth(Text));

            #endregion
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Bound width for the edit text box. Each read while not disposed recomputes it as Width -
        /// 50 and stores that before returning it. Example: Width 200 gives 150. After Dispose it
        /// returns 0 without touching Width.
        /// </summary>
        public double WidthInputTextBox
        {
            get
            {
                if (!disposed)
                {
                    WidthInputTextBox = Width - 50; //hardcoded size for erase icon
                    return GetPropertyValue(() => WidthInputTextBox);
                }
                return 0;
            }
            set
            {
                SetPropertyValue(() => WidthInputTextBox, value);
            }
        }
        /// <summary>
        /// Get resource of type label
        /// </summary>
        public IMapLabel Resource { get; private set; }

        public string Alias
        {
            get
            {
                return GetPropertyValue(() => Alias);
            }
            set
            {
                SetPropertyValue(() => Alias, value);
            }
        }

        public string Text
        {
            get
            {
                return GetPropertyValue(() => Text);
            }
            set
            {
                SetPropertyValue(() => Text, value);
            }
        }

        public bool Bold
        {
            get
            {
                return GetPropertyValue(() => Bold);
            }
            set
            {
                SetPropertyValue(() => Bold, value);
            }
        }

        public bool Italic
        {
            get
            {
                return GetPropertyValue(() => Italic);
            }
            set
            {
                SetPropertyValue(() => Italic, value);
            }
        }

        public bool Underlined
        {
            get
            {
                return GetPropertyValue(() => Underlined);
            }
            set
            {
                SetPropertyValue(() => Underlined, value);
            }
        }

        public double Outlined
        {
            get
            {
                return GetPropertyValue(() => Outlined);
            }
            set
            {
                SetPropertyValue(() => Outlined, value);
            }
        }

        public float FontSize
        {
            get
            {
                return GetPropertyValue(() => FontSize);
            }
            set
            {
                SetPropertyValue(() => FontSize, value);
            }
        }

        public string FontFamilyName
        {
            get
            {
                return GetPropertyValue(() => FontFamilyName);
            }
            set
            {
                SetPropertyValue(() => FontFamilyName, value);
            }
        }
        
        public FontFamily FontFamily
        {
            get
            {
                return GetPropertyValue(() => FontFamily);
            }
            set
            {
                SetPropertyValue(() => FontFamily, value);
            }
        }

        public FontStyle FontStyle
        {
            get
            {
                return GetPropertyValue(() => FontStyle);
            }
            set
            {
                SetPropertyValue(() => FontStyle, value);
            }
        }

        public FontStretch FontStretch
        {
            get
            {
                return GetPropertyValue(() => FontStretch);
            }
            set
            {
                SetPropertyValue(() => FontStretch, value);
            }
        }

        public FontWeight FontWeight
        {
            get
            {
                return GetPropertyValue(() => FontWeight);
            }
            set
            {
                SetPropertyValue(() => FontWeight, value);
            }
        }

        public TextDecorationCollection Decorations
        {
            get
            {
                return GetPropertyValue(() => Decorations);
            }
            set
            {
                SetPropertyValue(()=> Decorations, value);
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return GetPropertyValue(() => IsReadOnly);
            }
            set
            {
                SetPropertyValue(() => IsReadOnly, value);
            }
        }

        public bool IsVisibleEdit
        {
            get
            {
                return GetPropertyValue(() => IsVisibleEdit);
            }
            set
            {
                SetPropertyValue(() => IsVisibleEdit, value);
            }
        }

        public bool IsOutlinedBlockVisible
        {
            get
            {
                return GetPropertyValue(() => IsOutlinedBlockVisible);
            }
            set
            {
                SetPropertyValue(() => IsOutlinedBlockVisible, value);
            }
        }

        public System.Windows.Media.Color Foreground
        {
            get
            {
                return GetPropertyValue(() => Foreground);
            }
            set
            {
                SetPropertyValue(() => Foreground, value);
            }
        }

        public System.Windows.Media.Brush ForegroundBrush
        {
            get
            {
                return GetPropertyValue(() => ForegroundBrush);
            }
            set
            {
                SetPropertyValue(() => ForegroundBrush, value);
            }
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Gets the width.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns>System.Int32.</returns>
        private int GetWidth(string text)
        {
            
            // The result is the measured text width plus 70. Example: a measurement of 130 gives
            // 200, the value Text and the observers compare against the layer width. It uses the
            // view model's current font properties, so callers must update those first.
            var textSize = MeasureText(text, FontFamily, FontStyle, FontWeight, FontStretch, FontSize);
            return textSize.Width + 70;
        }

        /// <summary>
        /// Measure the size of the text using the glyphs of the typeface.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="fontFamily">The font family.</param>
        /// <param name="fontStyle">The font style.</param>
        /// <param name="fontWeight">The font weight.</param>
        /// <param name="fontStretch">The font stretch.</param>
        /// <param name="fontSize">Size of the font.</param>
        /// <returns>Size.</returns>
        private static System.Drawing.Size MeasureText(string text, System.Windows.Media.FontFamily fontFamily, System.Windows.FontStyle fontStyle, System.Windows.FontWeight fontWeight, System.Windows.FontStretch fontStretch, double fontSize)
        {

            // Fast path: the width is summed from per-glyph advance widths, and the height is the
            // tallest advance height. Both are given in em units, so each is multiplied by
            // fontSize. Example: an advance of 0.5 em at size 20 adds 10. Empty text skips the
            // loop and yields 0 x 0. The text must not be null because text.Length is read.
            System.Windows.Media.Typeface typeface = new System.Windows.Media.Typeface(fontFamily, fontStyle, fontWeight, fontStretch);
            System.Windows.Media.GlyphTypeface glyphTypeface;

            // Fonts without a glyph typeface fall back to FormattedText measurement.
            if (!typeface.TryGetGlyphTypeface(out glyphTypeface))
                return MeasureTextSize(text, fontFamily, fontStyle, fontWeight, fontStretch, fontSize);

            double totalHeight = 0;
            double width = 0;
            for (int n = 0; n < text.Length; n++)
            {
                var currentChar = text[n];
                ushort glyph;
                // A single character missing from the glyph map sends the whole string to the
                // FormattedText path rather than measuring part of it.
                if (!glyphTypeface.CharacterToGlyphMap.TryGetValue(currentChar, out glyph))
                    return MeasureTextSize(text, fontFamily, fontStyle, fontWeight, fontStretch, fontSize);
                var advanceWidth = glyphTypeface.AdvanceWidths[glyph] * fontSize;
                var advanceHeight = glyphTypeface.AdvanceHeights[glyph] * fontSize;
                if (advanceHeight > totalHeight) { totalHeight = advanceHeight; }
                width += advanceWidth;
            }
            // Both totals are rounded to Int16 by Convert.ToInt16 before building the Size, so
            // they must stay within -32768..32767.
            return new System.Drawing.Size(Convert.ToInt16(width), Convert.ToInt16(totalHeight));
        }

        /// <summary>
        /// Measure the text size in both axis using a formatted text.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="fontFamily">The font family.</param>
        /// <param name="fontStyle">The font style.</param>
        /// <param name="fontWeight">The font weight.</param>
        /// <param name="fontStretch">The font stretch.</param>
        /// <param name="fontSize">Size of the font.</param>
        /// <returns>Size.</returns>
        private static System.Drawing.Size MeasureTextSize(string text, System.Windows.Media.FontFamily fontFamily, System.Windows.FontStyle fontStyle, System.Windows.FontWeight fontWeight, System.Windows.FontStretch fontStretch, double fontSize)
        {
            // Fallback path: WPF lays out the text left-to-right in the current culture. The brush
            // only satisfies the constructor and does not affect the size. Width and height are
            // rounded with Convert.ToInt16.
            System.Windows.Media.FormattedText ft = new System.Windows.Media.FormattedText(
                text,
                System.Globalization.CultureInfo.CurrentCulture,
                System.Windows.FlowDirection.LeftToRight,
                new System.Windows.Media.Typeface(fontFamily, fontStyle, fontWeight, fontStretch),
                fontSize, System.Windows.Media.Brushes.Black);

            return new System.Drawing.Size(Convert.ToInt16(ft.Width), Convert.ToInt16(ft.Height));
        }
        #endregion


        /// <summary>
        /// The disposed flag flips only on the first call, while base.Dispose runs on every call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Dispose of managed resources (not in this case though)
                    log.Info("Disposing MapLabelDesignerItemViewModel");
                }

                disposed = true;
            }
            base.Dispose(disposing);
        }
    }
}

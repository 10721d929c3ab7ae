/*
 * Adds rotation to a selectable map designer item: a rotate flag, a grip colour, an angular size,
 * a rotation angle and a rotation centre, all held in the change-notifying property store. The
 * constructor turns rotation on, which overrides the false default set by the base class, sets the
 * angular size to zero and colours the rotate grip yellow. Derived items may set their own grip
 * colour after this runs.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Spark.DAL;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Model;

namespace Spark.UserControls.Presentation.VideoMaps.Models {
    public abstract class MapItemRoteableDesignerViewModel : MapItemSelectableDesignerBaseViewModel, IMapItemRoteableDesignerViewModel {
        public MapItemRoteableDesignerViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory) {
            SetInitialPropertyValue(() => IsRoteable, true);
            SetInitialPropertyValue(() => AngularSize, (ushort)0);
            SetInitialPropertyValue(() => RotateGripColor, Colors.Yellow);
        }

        /// <summary>
        /// Colour of the rotate handle. Derived view models can replace the yellow set in the
        /// constructor.
        /// </summary>
        public Color RotateGripColor {
            get { return GetPropertyValue(() => RotateGripColor); }
            set { SetPropertyValue(() => RotateGripColor, value); }
        }

        /// <summary>
        /// Stored as ushort and initialised to 0, so it never holds a negative value.
        /// </summary>
        public ushort AngularSize {
            get { return GetPropertyValue(() => AngularSize); }
            set { SetPropertyValue(() => AngularSize, value); }
        }

        /// <summary>
        /// RotationAngle, CenterX and CenterY get no initial value in this class.
        /// </summary>
        public double RotationAngle {
            get { return GetPropertyValue(() => RotationAngle); }
            set { SetPropertyValue(() => RotationAngle, value); }
        }

        public double CenterX {
            get { return GetPropertyValue(() => CenterX); }
            set { SetPropertyValue(() => CenterX, value); }
        }

        public double CenterY {
            get { return GetPropertyValue(() => CenterY); }
            set { SetPropertyValue(() => CenterY, value); }
        }
    }
}

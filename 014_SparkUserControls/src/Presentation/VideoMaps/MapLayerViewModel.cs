/*
 * Holds the state of a map layer view model built on AbstractMapLayerViewModel: three service
 * references fixed at construction, a colour table, counters and items used while drawing, and a
 * disposal flag.
 */
using System.Collections.Generic;
using Spark.Utils.MVVM;
using Spark.UserControls.Presentation.VideoMaps.Models;
using Topics.Radical.Windows.Presentation.ComponentModel;
using Topics.Radical.Windows.Presentation;
using log4net;
using System.Windows;
using System.Collections;
using Topics.Radical.Linq;
using System.Windows.Controls;
using Topics.Radical.ComponentModel;
using System.Windows.Media;
using Spark.Client.Sdk;
using Spark.Directory.Cleaner;
using Spark.Interop.MediaData;
using System.Windows.Threading;
using Spark.Utils.Extensions;
using System.Windows.Media.Media3D;
using System.Windows.Automation.Peers;

namespace Spark.UserControls.Presentation.VideoMaps {
	public partial class MapLayerViewModel : AbstractMapLayerViewModel, IMapLayerViewModel, IExpectViewLoadedCallback {
		#region Fields

		/// <summary>
		/// Readonly, so these three references can be set only in a constructor or initializer and
		/// stay the same for the object's life.
		/// </summary>
		readonly IClientSdk clientSdk;
		readonly IViewModelResolver viewModelResolver;
		readonly IConventionsHandler conventions;
		Dictionary<string, Color> ColorTable;

		double imageRatio;

		/// <summary>
		/// Unsigned, so it never holds a negative count; in an unchecked context, decrementing from
		/// zero wraps to uint.MaxValue.
		/// </summary>
		uint fingerCount;
		MapLineDesignerItemViewModel movingLine;

		IEnumerable<IAlarmResource> sourceIDListToMonitorAlarms;
		MapLayerReferenceDesignerItemViewModel drawingMapLayerReferenceVM;
		MapDeviceCIASSiouxDesignerItemViewModel drawingMapCIASSiouxVM;

		#endregion 

		#region Ctor&Disp

		/// <summary>
		/// Starts false for every new instance.
		/// </summary>
		private bool disposed = false;
		#endregion Ctor&Disp
	}
}

/*
 * Builds a small in-memory quad for a video camera placed on a map and, when the user presses the
 * left mouse button, broadcasts a request to show that quad as a popup. Initialize must run before
 * OpenView: it disposes any earlier quad, then builds a one-row PopupQuad whose tiles depend on
 * the popup mode. OpenView sends that quad through the message broker, together with the parent
 * map object, the position and the alarm time. PopupQuad is a local IQuad whose tile list is its
 * only real state; most of its other members return empty collections, null, false or fixed
 * values.
 */
using System;
using System.Linq;
using System.Windows;
using Topics.Radical.ComponentModel.Messaging;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.Localization;
using Spark.UserControls.Messaging;
using Spark.UserControls.Presentation.InitializeParameters;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.MVVM.Behaviour;
using Spark.Utils.Services;
using Topics.Radical.Windows.Presentation.ComponentModel;

namespace Spark.UserControls.Presentation.VideoMaps.Models
{
	public class MapShowQuadFromMapVideoCamViewModel : AbstractViewModel, ICanBeResolvedByViewModelResolver
	{
		#region Constructor
		public MapShowQuadFromMapVideoCamViewModel(IMessageBroker broker, IViewModelResolver viewModelResolver, ISmartDispatcher dispatcher, IViewResolver resolver, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
			: base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
		{
			disposed = false;
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Position and mode are stored before the null check, so they are kept even when no quad
		/// can be built. In that case newQuad stays null and a later OpenView does nothing.
		/// </summary>
		public void Initialize(MapDeviceVideoCamDesignerItemViewModel parentMapObject, Point position, QuadMode popupMode)
		{
			this.parentMapObject = parentMapObject;
			this.position = position;
			this.PopupMode = popupMode;

			// dispose old if exists
			if (newQuad != null)
				newQuad.Dispose();
			// Cleared before the early return so that OpenView can never broadcast a quad that has
			// already been disposed.
			newQuad = null;

			if(parentMapObject == null || parentMapObject.Resource == null)
				return;

			newQuad = new PopupQuad
			{
				Format = QuadFormats.One,
				Name = this.parentMapObject.Resource.Alias,
				Rows = 1
			};
			
			// Live-and-playback uses two columns, with tiles 0 and 1 both pointing at the same
			// camera source. If the resource is not an IMapVideoCam, the quad still has two
			// columns but no tiles.
			if(this.PopupMode == QuadMode.LiveAndPlayback)
			{
				newQuad.Columns = 2;

				var linkedCam = (this.parentMapObject.Resource as IMapVideoCam);

				if(linkedCam != null)
				{
					newQuad.CreateTile(0, linkedCam.SourceID);
					newQuad.CreateTile(1, linkedCam.SourceID);
				}
			}
			else
			{
				// Any other mode gets a single column with one tile at index 0 for the camera
				// source.
				newQuad.Columns = 1;
				newQuad.CreateTile(0, (this.parentMapObject.Resource as IMapVideoCam).SourceID);
			}
		}

		#endregion

		#region Behavioral events

		/// <summary>
		/// Broadcasts only when Initialize built a quad. The alarm time is read from the resource
		/// when the click happens, not when Initialize ran.
		/// </summary>
		public void OpenView(PreviewMouseLeftButtonDownBehaviourArgs dp)
		{
			if (newQuad != null)
			{
				broker.Broadcast(this,
				                 new ActivatePopupQuadViewRequested
				                 {
					                 PopupMode = this.PopupMode,
					                 Quad = newQuad,
					                 MapDeviceDesignerItemViewModel = this.parentMapObject,
					                 Position = this.position,
					                 AlarmDateTime = this.parentMapObject.Resource.LastAlarmDatetime,
					                 QuadContainerID = this.QuadContainerId,
					                 Args = dp
				                 });
			}
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Set by Initialize and copied into the broadcast request, so changing it after Initialize
		/// affects the request but not the tile layout already built.
		/// </summary>
		public QuadMode PopupMode { get; set; }

		#endregion

		#region Dispose

		/// <summary>
		/// The disposed flag stops the quad being disposed twice. The references are cleared even
		/// when disposing is false, and the base implementation is called on every call, including
		/// repeated ones.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					// dispose managed state (managed objects).
					if (newQuad != null)
					{
						newQuad.Dispose();
					}
				}

				this.newQuad = null;
				this.parentMapObject = null;

				disposed = true;
			}

			// Call base class implementation.
			base.Dispose(disposing);
		}

		private bool disposed;

		#endregion

		#region Private fields

		/// <summary>
		/// Owned by this view model, which disposes it on re-initialization and on Dispose.
		/// </summary>
		private IQuad newQuad;
		private Point position;
		private MapDeviceVideoCamDesignerItemViewModel parentMapObject;

		#endregion
	}

	/// <summary>
	/// Minimal tile that defaults to index 0 and empty content, spanning one row and one column.
	/// </summary>
	internal class PopupTile : IQuadTile
	{
		#region Constructor
		public PopupTile()
		{
			Index = 0;
			ContentUid = Guid.Empty;
			RowSpan = 1;
			ColumnSpan = 1;
		}
		#endregion

		#region Properties

		public ushort Index { get; set; }
		public Guid ContentUid { get; set; }
		public ushort RowSpan { get; set; }
		public ushort ColumnSpan { get; set; }

		#endregion
	}

	/// <summary>
	/// Each instance gets a fresh Uid and reports access privilege as acquired and itself as
	/// connected, without any client or node behind it.
	/// </summary>
	public class PopupQuad : IQuad
	{
		#region Constructor
		public PopupQuad()
		{
			Uid = Guid.NewGuid();
			Name = string.Empty;
			Enabled = true;
			IsLocallyChanged = false;
			IsLocallyCreated = false;
			IsLocallyRemoved = false;
			tiles = new System.Collections.Generic.List<PopupTile>();
			IsAccessPrivilegeAcquired = true;
			disposed = false;
		}
		#endregion

		#region Properties
		public ushort Rows { get; set; }
		public ushort Columns { get; set; }
		public QuadFormats Format { get; set; }
		public System.Collections.Generic.IEnumerable<IQuadTile> Tiles
		{
			get { return this.tiles; }
		}
		/// <summary>
		/// A tile with the same index is replaced at its position in the list, so order is kept;
		/// otherwise the new tile is appended. Example: with indices [0,1], CreateTile(1, g)
		/// replaces the second entry, while CreateTile(2, g) appends, giving [0,1,2].
		/// </summary>
		public IQuadTile CreateTile(ushort index, Guid contentUid)
		{
			var newTile = new PopupTile { Index = index, ContentUid = contentUid };

			var oldTile = tiles.FirstOrDefault(t => t.Index == index);

			if (oldTile != null)
			{
				int tileIndex = tiles.IndexOf(oldTile);
				if (tileIndex >= 0)
				{
					tiles[tileIndex] = newTile;
					return newTile;
				}
			}
			
			tiles.Add(newTile);

			return newTile;
		}
		/// <summary>
		/// A tile that is not a PopupTile casts to null, and since CreateTile never adds null, the
		/// call then returns false.
		/// </summary>
		public bool RemoveTile(IQuadTile tile)
		{
			return tiles.Remove(tile as PopupTile);
		}
		public bool IsAccessPrivilegeAcquired { get; private set; }
		public bool Enabled { get; set; }
		public bool IsLocallyCreated { get; private set; }
		public bool IsLocallyChanged { get; private set; }
		public bool IsLocallyRemoved { get; private set; }
		public System.Collections.Generic.IEnumerable<string> ElementNames
		{
			get { return new string[] {}; }
		}
		public bool HasElement(string name)
		{
			return false;
		}
		public string GetElementValue(string name, string defaultValue)
		{
			return string.Empty;
		}
		public bool SetElementValue(string name, string value)
		{
			return false;
		}
		public IResource Parent { get { return null; } }
		public IModule Module { get { return null; } }
		public Guid ModuleUid { get { return Guid.Empty; } }
		public INode Node { get { return null; } }
		public Guid NodeUid { get { return Guid.Empty; } }
		public System.Collections.Generic.IEnumerable<IResource> GetResources(string type)
		{
			return new IResource[] {};
		}
		public System.Collections.Generic.IEnumerable<IResource> Resources { get { return new IResource[] {}; } }
		public IResource GetResource(Guid uid)
		{
			return null;
		}
		public System.Collections.Generic.IEnumerable<IStatus> Statuses { get { return new IStatus[] {}; } }
		public IStatus GetStatus(string name)
		{
			return null;
		}
		public System.Collections.Generic.IEnumerable<IPrivilege> Privileges { get { return new IPrivilege[] {}; } }
		public IPrivilege GetPrivilege(string name)
		{
			return null;
		}
		public bool IsPrivilegeAcquired(string name)
		{
			return false;
		}
		public bool Remove()
		{
			return false;
		}
		public string GenerateDefaultName(string defaultNamePrefix)
		{
			return defaultNamePrefix;
		}
		public IResource CreateResource(string type)
		{
			return null;
		}
		public bool CloneFrom(IResource srcResource)
		{
			throw new NotSupportedException();
		}
		public System.Threading.Tasks.Task<AlarmsResult> GetAlarms() { return null; }
		public System.Threading.Tasks.Task<AlarmsResult> GetActiveAlarms() { return null; }
		public System.Threading.Tasks.Task<AlarmsResult> GetActiveAlarmsByGuid(Guid uid) { return null; }
		public event ResourceEventHandler OnResourceAppear;
		public event ResourceEventHandler OnResourceChanging;
		public event ResourceEventHandler OnResourceChanged;
		public event ResourceEventHandler OnResourceExpire;
		public event PrivilegeChangedEventHandler OnPrivilegeChanged;
		public event StatusEventHandler OnStatusChanged;
		public event EntityEventHandler OnIsConnectedChanged;
		public event PrivilegeChangedEventHandler OnAccessPrivilegeChanged;
		public Guid Uid { get; set; }
		public Guid ClientUid { get { return Guid.Empty; } }
		public IClientSdk Client { get { return null; } }
		public Guid ParentUid { get { return Guid.Empty; } }
		public string Name { get; set; }
		/// <summary>
		/// DisplayName always mirrors Name, which Initialize sets to the camera resource's alias.
		/// </summary>
		public string DisplayName { get { return Name; } }
		public string Type { get { return "quad"; } }
		public bool IsConnected
		{
			get { return true; }
		}
		public System.Collections.Generic.IEnumerable<IEntity> Entities
		{
			// Resources is always empty, so Entities is too.
			get { return this.Resources; }
		}
		public bool IsCreatedFromEntityReference
		{
			get { return false; }
		}

		/// <summary>
		/// Uses ordinal, case-sensitive string equality, so only exactly "quad" matches.
		/// </summary>
		public bool Is(string type)
		{
			return Type == type;
		}

		#endregion

		#region Private fields

		private System.Collections.Generic.List<PopupTile> tiles;

		#endregion

		#region IDisposable

		/// <summary>
		/// Only clears the tile list when disposing is true. After the first call, the flag turns
		/// any later call into a no-op.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					// dispose managed state (managed objects).
					tiles.Clear();
				}

				disposed = true;
			}
		}

		/// <summary>
		/// Implemented explicitly, so Dispose is reachable only through an IDisposable-typed
		/// reference, as the view model does through its IQuad field.
		/// </summary>
		void IDisposable.Dispose()
		{
			Dispose(true);
		}

		private bool disposed;

		#endregion
	}
}

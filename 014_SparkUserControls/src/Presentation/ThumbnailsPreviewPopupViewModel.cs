/*
 * Holds the bindable state of a thumbnail preview popup: download progress, thumbnail images,
 * times, popup offsets and, when 3D mode is on, a cube mesh plus a camera that circles it.
 * Initialize records which quad container and tile this instance belongs to. The broker
 * subscription made in the constructor uses that pair to pick out the
 * ShowThumbnailsPreviewModeRequest messages meant for this popup. Changing Rotation, or switching
 * 3D on, recomputes Position and LookDirection through RefreshCamera, and Create3DCube builds
 * Geometry from the per-face corners returned by GetContributions.
 */
using Spark.DAL;
using Spark.Interop.MediaData;
using Spark.UserControls.Messaging;
using Spark.Utils;
using Spark.Utils.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Linq;
using Topics.Radical.Windows.Presentation.ComponentModel;

namespace Spark.UserControls.Presentation
{
	public class ThumbnailsPreviewPopupViewModel : AbstractViewModel
	{
		/// <summary>
		/// Faces of the cube mesh; None is the only value GetContributions rejects.
		/// </summary>
		private enum CubeFaceType
		{
			None,
			Left,
			Right,
			Top,
			Bottom,
			Front,
			Back,
		}

		private readonly IConventionsHandler conventions;
		private ThumbnailsPreviewPopupView thumbnailsPreviewPopupView = null;
		/// <summary>
		/// Order in which Create3DCube appends faces, so mesh positions 0-3 are Left, 4-7 Right,
		/// and so on up to 20-23 for Back; leaving None out keeps GetContributions from throwing
		/// during the build.
		/// </summary>
		private readonly CubeFaceType[] cubefaceType = new CubeFaceType[]{ 
			CubeFaceType.Left, 
			CubeFaceType.Right, 
			CubeFaceType.Top, 
			CubeFaceType.Bottom, 
			CubeFaceType.Front, 
			CubeFaceType.Back
		};

		public ThumbnailsPreviewPopupViewModel(IMessageBroker broker, Utils.ISmartDispatcher dispatcher, IConventionsHandler conventions, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
			: base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
		{
			this.conventions = conventions;
			// 3D mode starts from the persisted setting, so the cube may already be built here in
			// the constructor.
			SetInitialPropertyValue(() => Is3DThumbnailsActive, DAL.Properties.Settings.Default.ThumbnailsPreview3DActive);
			SetInitialPropertyValue(() => CurrentTime, DateTime.MinValue);
			SetInitialPropertyValue(() => Image, new Func<ImageSource>(() => null));
			SetInitialPropertyValue(() => X, 0.0);
			SetInitialPropertyValue(() => ThumbanilsImages, new ObservableCollection<ImageSource>());
			SetInitialPropertyValue(() => IsThumbnailsInDownload, false);
			SetInitialPropertyValue(() => ThumbnailsDownloadPercentage, 0);

			// The camera follows Rotation only while 3D is active; rotation changes made in 2D
			// mode are picked up when a request switches 3D on and RefreshCamera runs again.
			GetPropertyMetadata(() => Rotation).OnChanged((pvc) =>
			{ 
				if (Is3DThumbnailsActive) 
				{
					RefreshCamera();
				}
			});

			if (Is3DThumbnailsActive) 
			{
				Create3DCube();
				RefreshCamera();
			}

			// Handled synchronously, and requests addressed to another container or tile index are
			// ignored, so several popups can share one broker.
			this.broker.Subscribe<ShowThumbnailsPreviewModeRequest>(this, InvocationModel.Sync, (s, m) =>
			{
				if (QuadContainerId == m.QuadContainerGuid && TilePositionInQuadContainer == m.TileIndexInQuadContainer)
				{
					Is3DThumbnailsActive = m.Is3DThumbnailsActive;
					if (Is3DThumbnailsActive)
					{
						// The cube is built only on the first switch to 3D when it was off at
						// construction; later switches reuse the existing Geometry.
						if (Geometry == null)
						{
							Create3DCube();
						}
						RefreshCamera();
					}
				}
			});
		}

		/// <summary>
		/// Initial request. 
		/// </summary>
		public void Initialize(Guid QuadContainerGuid, ushort TileIndexInQuadContainer) {
			// These two values are what the broker handler compares each request against.
			QuadContainerId = QuadContainerGuid;
			TilePositionInQuadContainer = TileIndexInQuadContainer;
			// The as cast leaves the field null if the resolved view is not a
			// ThumbnailsPreviewPopupView.
			thumbnailsPreviewPopupView = conventions.GetViewOfViewModel(this) as ThumbnailsPreviewPopupView;
		}

		public bool IsThumbnailsInDownload
		{
			get { return GetPropertyValue(() => IsThumbnailsInDownload); }
			set { SetPropertyValue(() => IsThumbnailsInDownload, value); }
		}

		public bool Is3DThumbnailsActive
		{
			get { return GetPropertyValue(() => Is3DThumbnailsActive); }
			set { SetPropertyValue(() => Is3DThumbnailsActive, value); }
		}

        public double ThumbnailsDownloadPercentage
		{
			get { return GetPropertyValue(() => ThumbnailsDownloadPercentage); }
			set { SetPropertyValue(() => ThumbnailsDownloadPercentage, value); }
		}

		public ObservableCollection<ImageSource> ThumbanilsImages
		{
			get { return GetPropertyValue(() => ThumbanilsImages); }
			set { SetPropertyValue(() => ThumbanilsImages, value); }
		}

		public DateTime CurrentTime
		{
			get { return GetPropertyValue(() => CurrentTime); }
			set { SetPropertyValue(() => CurrentTime, value); }
		}

		public DateTime ThumbnailsFrameTime
		{
			get { return GetPropertyValue(() => ThumbnailsFrameTime); }
			set { SetPropertyValue(() => ThumbnailsFrameTime, value); }
		}

		public ImageSource Image
		{
			get { return GetPropertyValue(() => Image); }
			set { SetPropertyValue(() => Image, value); }
		}

		public ImageSource Image2
		{
			get { return GetPropertyValue(() => Image2); }
			set { SetPropertyValue(() => Image2, value); }
		}

		public double MainPopupHorizontalOffset
		{
			get { return GetPropertyValue(() => MainPopupHorizontalOffset); }
			set { SetPropertyValue(() => MainPopupHorizontalOffset, value); }
		}

		public double MainPopupVerticalOffset
		{
			get { return GetPropertyValue(() => MainPopupVerticalOffset); }
			set { SetPropertyValue(() => MainPopupVerticalOffset, value); }
		}

		public double X
		{
			get { return GetPropertyValue(() => X); }
			set { SetPropertyValue(() => X, value); }
		}

		public double Width
		{
			get { return GetPropertyValue(() => Width); }
			set { SetPropertyValue(() => Width, value); }
		}

		public MeshGeometry3D Geometry
		{
			get { return GetPropertyValue(() => Geometry); }
			set { SetPropertyValue(() => Geometry, value); }
		}

		public Point3D Position
		{
			get { return GetPropertyValue(() => Position); }
			set { SetPropertyValue(() => Position, value); }
		}

		public Vector3D LookDirection
		{
			get { return GetPropertyValue(() => LookDirection); }
			set { SetPropertyValue(() => LookDirection, value); }
		}

		public double Rotation
		{
			get { return GetPropertyValue(() => Rotation); }
			set { SetPropertyValue(() => Rotation, value); }
		}

		/// <summary>
		/// Places the camera on a circle of radius 2.5 around the origin in the XZ plane, turned by
		/// Rotation degrees, and points it back at the origin; Rotation 0 gives Position (0, 0,
		/// 2.5) and LookDirection (0, 0, -1), and 90 gives about (2.5, 0, 0) and (-1, 0, 0).
		/// </summary>
		private void RefreshCamera()
		{
			double angleInRadians = Rotation * Math.PI / 180.0;
			double sin = Math.Sin(angleInRadians);
			double cos = Math.Cos(angleInRadians);

			Vector3D left = new Vector3D(0, 1, 0);
			Vector3D forwards = new Vector3D(sin, 0, cos);
			Vector3D.CrossProduct(left, forwards);

			Vector3D onXZ = new Vector3D(forwards.X, 0, forwards.Z);

			Vector3D lookDirection = Vector3D.Subtract(new Vector3D(0, 0, 0), onXZ);
			lookDirection.Normalize();

			onXZ.Normalize();
			// Normalizing before scaling fixes the orbit distance at 2.5 units, outside the cube
			// whose faces lie at ±0.5.
			onXZ *= 2.5;

			Position = new Point3D(onXZ.X, onXZ.Y, onXZ.Z);
			LookDirection = lookDirection;
		}

		/// <summary>
		/// Collects four corners per face in cubefaceType order, 24 positions in all, and assigns
		/// the finished mesh to Geometry in one step.
		/// </summary>
		private void Create3DCube()
		{
			List<Point3D> contributions = new List<Point3D>();
			foreach (CubeFaceType cft in cubefaceType)
			{
				Point3D[] cubeContributions = GetContributions(cft);
				contributions.AddRange(cubeContributions);
			}

			MeshGeometry3D meshGeom = new MeshGeometry3D();
			meshGeom.Positions = new Point3DCollection(contributions);

			Geometry = meshGeom;
		}

		/// <summary>
		/// Returns the four corners of one face of a unit cube centred on the origin, the face
		/// lying at ±0.5 on its own axis, listed going round the face.
		/// </summary>
		private Point3D[] GetContributions(CubeFaceType type)
		{
			switch (type)
			{
				case CubeFaceType.Left:
					return new Point3D[] { 
						new Point3D(-0.5,  0.5, -0.5), 
						new Point3D(-0.5,  0.5,  0.5),
						new Point3D(-0.5, -0.5,  0.5),  
						new Point3D(-0.5, -0.5, -0.5),  
					};
				case CubeFaceType.Right:
					return new Point3D[] { 
						new Point3D(0.5,  0.5,  0.5), 
						new Point3D(0.5,  0.5, -0.5),
						new Point3D(0.5, -0.5, -0.5),  
						new Point3D(0.5, -0.5,  0.5),  
					};
				case CubeFaceType.Top:
					return new Point3D[] { 
						new Point3D(-0.5,  0.5, -0.5), 
						new Point3D( 0.5,  0.5, -0.5),
						new Point3D( 0.5,  0.5,  0.5),  
						new Point3D(-0.5,  0.5,  0.5),  
					};
				case CubeFaceType.Bottom:
					return new Point3D[] { 
						new Point3D( 0.5, -0.5, -0.5), 
						new Point3D(-0.5, -0.5, -0.5),
						new Point3D(-0.5, -0.5,  0.5),  
						new Point3D( 0.5, -0.5,  0.5),  
					};
				case CubeFaceType.Front:
					return new Point3D[] { 
						new Point3D(-0.5,  0.5,  0.5), 
						new Point3D( 0.5,  0.5,  0.5),
						new Point3D( 0.5, -0.5,  0.5),  
						new Point3D(-0.5, -0.5,  0.5), 
					};
				case CubeFaceType.Back:
					return new Point3D[] { 
						new Point3D( 0.5,  0.5, -0.5), 
						new Point3D(-0.5,  0.5, -0.5),
						new Point3D(-0.5, -0.5, -0.5),  
						new Point3D( 0.5, -0.5, -0.5), 
					};
				default:
					// Reached only for None, which no caller in this class passes.
					throw new ArgumentException("Unsupported CubeFaceType", "type");
			}
		}

		/// <summary>
		/// Clears preview. 
		/// </summary>
		public void ClearThumbnailsPreview()
		{
			// Empties the existing collection instead of replacing it, so bound views see the
			// removals; does nothing when the property is null.
			ThumbanilsImages?.Clear();
		}
	}
}

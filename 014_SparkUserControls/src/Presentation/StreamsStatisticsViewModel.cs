/*
 * Shows statistics for one stream-statistics source (codec, bandwidth, frame rates, frame size,
 * camera, protocol, URL) and keeps four collections of child view models for the live, recorded,
 * edge-analytics and perimeter-analytics streams of the current video input. Initialize swaps the
 * source: it detaches handlers from the old one, attaches to the new one, raises change
 * notifications for the display properties, then rebuilds the child collections when the source is
 * also an AbstractSingleVideoInputDeviceViewModel. After that, SDK resource and privilege events
 * add or remove children on the dispatcher, guarded by the disposed flag. Statistics events
 * re-raise the affected properties or pass the new player to the children, and Dispose undoes
 * every subscription and disposes the children.
 */
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Linq;
using Topics.Radical.Observers;
using Spark.Client.Sdk;
using Spark.Client.Sdk.Players;
using Spark.DAL;
using Spark.Interop.MediaData;
using Spark.Localization;
using Spark.Utils;
using Spark.Utils.Entity;
using Spark.Utils.MVVM;
using Spark.UserControls.Presentation.ComponentModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Spark.UserControls.Converters;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Spark.Utils.Services;

namespace Spark.UserControls.Presentation
{
   public class StreamsStatisticsViewModel : AbstractViewModel
   {
      #region Fields

      private readonly IViewModelResolver viewModelResolver;
      private readonly IClientSdk clientSdk;

      /// <summary>
      /// Current statistics source; null before Initialize and after Dispose, so every display
      /// getter checks it and falls back to an empty or zero value.
      /// </summary>
      private IStreamStatistics streamStatistics;
      /// <summary>
      /// Set by UpdateDeviceInfo; AddStream only admits live and recorded streams, and connected
      /// analytics streams, whose Uid appears in this input's own lists, and admits none of those
      /// while it is null.
      /// </summary>
      private IVideoInput videoInput;
      private VideoStreamProtocolStringToLocalizedStringConverter protocolConverter;

      /// <summary>
      /// Read by the guard predicates passed to SafeAccessAsync and by the statistics handlers, so
      /// that work arriving after Dispose does nothing.
      /// </summary>
      private bool disposed;

      #endregion

      #region Properties

      /// <summary>
      /// Typed as StreamViewModel, but AddStream only puts VideoStreamViewModel items here;
      /// StreamStatistics_PlayerChanged relies on that through OfType.
      /// </summary>
      public ObservableCollection<StreamViewModel> VideoStreams
      {
         get { return GetPropertyValue(() => VideoStreams); }
         private set { SetPropertyValue(() => VideoStreams, value); }
      }

      public ObservableCollection<RecordedStreamViewModel> RecordedStreams
      {
         get { return GetPropertyValue(() => RecordedStreams); }
         private set { SetPropertyValue(() => RecordedStreams, value); }
      }

      public ObservableCollection<AnalyticsStreamOnEdgeViewModel> AnalyticsStreamsOnEdge
      {
         get { return GetPropertyValue(() => AnalyticsStreamsOnEdge); }
         private set { SetPropertyValue(() => AnalyticsStreamsOnEdge, value); }
      }

      public ObservableCollection<AnalyticsStreamPerimeterViewModel> AnalyticsStreamsPerimeter
      {
         get { return GetPropertyValue(() => AnalyticsStreamsPerimeter); }
         private set { SetPropertyValue(() => AnalyticsStreamsPerimeter, value); }
      }

      /// <summary>
      /// Derived value, recomputed by the two analytics CollectionChanged handlers as the OR of the
      /// on-edge and perimeter flags.
      /// </summary>
      public bool AreAnalyticsAvailable
      {
         get { return GetPropertyValue(() => AreAnalyticsAvailable); }
         private set { SetPropertyValue(() => AreAnalyticsAvailable, value); }
      }

      public bool AreAnalyticsOnEdgeAvailable
      {
         get { return GetPropertyValue(() => AreAnalyticsOnEdgeAvailable); }
         private set { SetPropertyValue(() => AreAnalyticsOnEdgeAvailable, value); }
      }

      public bool AreAnalyticsPerimeterAvailable
      {
         get { return GetPropertyValue(() => AreAnalyticsPerimeterAvailable); }
         private set { SetPropertyValue(() => AreAnalyticsPerimeterAvailable, value); }
      }

      public string VideoCodecString
      {
         get
         {
            // All four objects must be present for either lookup; with no player or no StreamInfo
            // the result is empty even when the stream carries an Encoding.
            if (streamStatistics != null && streamStatistics.CurrentStream != null && streamStatistics.Player != null && streamStatistics.Player.StreamInfo != null)
            {
               // Matches by substring: the first StreamInfo key, in dictionary enumeration order,
               // whose text contains the current stream's Uid gives the codec id, returned as its
               // enum name.
               foreach (KeyValuePair<string, VideoStream> kvp in streamStatistics.Player.StreamInfo.VideoStreams)
               {
                  if (kvp.Key.Contains(streamStatistics.CurrentStream.Uid.ToString()))
                  {
                     VideoCodecIds _id = kvp.Value.CodecId;
                     return _id.ToString();
                  }
               }
               // Fallback when no StreamInfo key matches: the Encoding text of a live stream, if
               // it is not blank.
               var vStream = streamStatistics.CurrentStream as IVideoStream;
               if (vStream != null)
               {
                  if (!string.IsNullOrWhiteSpace(vStream.Encoding))
                  {
                     return vStream.Encoding;
                  }
               }

            }

            return string.Empty;
         }
      }

      public double Bandwidth
      {
         get
         {
            if (streamStatistics != null)
            {
               return streamStatistics.Bandwidth;
            }

            return 0;
         }
      }

      public string StreamFpsString
      {
         get
         {
            if (streamStatistics != null)
            {
               // "F0" rounds to a whole number in the current culture, e.g. 24.6 fps gives "25".
               return string.Format("{0:F0}", streamStatistics.StreamFps);
            }

            return "0.0";
         }
      }

      public string AcquisitionFpsString
      {
         get
         {
            if (streamStatistics != null)
            {
               // Strings holds the localized format; the raw fps value is handed to it
               // unformatted.
               return string.Format(Strings.AcquisitionFpsStringFormat, streamStatistics.AcquisitionFps);
            }

            return string.Empty;
         }
      }

      public string DecodingFpsString
      {
         get
         {
            if (streamStatistics != null)
            {
               return string.Format(Strings.DecodingFpsStringFormat, streamStatistics.DecodingFps);
            }

            return string.Empty;
         }
      }

      public string FrameSizeString
      {
         get
         {
            if (streamStatistics != null)
            {
               // FrameSize is a System.Windows.Size, so width and height are doubles printed with
               // default formatting, e.g. 1920 by 1080 gives "1920x1080".
               var frameSize = streamStatistics.FrameSize;
               return string.Format("{0}x{1}", frameSize.Width, frameSize.Height);
            }

            return "0x0";
         }
      }

      public string CameraNameString
      {
         get
         {
            if (streamStatistics != null && streamStatistics.Device != null)
            {
               // Vendor and model are appended only when the vendor is not blank: vendor "V" with
               // no model adds " (V)", with model "M" adds " (V - M)"; a model without a vendor is
               // never shown.
               string cameraInfo = string.Format(Strings.CameraNameStringFormat, streamStatistics.Device.Name);

               if (!string.IsNullOrWhiteSpace(streamStatistics.Device.Vendor))
               {
                  if (string.IsNullOrWhiteSpace(streamStatistics.Device.ModelName))
                     cameraInfo += string.Format(" ({0})", streamStatistics.Device.Vendor);
                  else
                     cameraInfo += string.Format(" ({0} - {1})", streamStatistics.Device.Vendor, streamStatistics.Device.ModelName);
               }

               return cameraInfo;
            }

            return string.Empty;
         }
      }

      public string CameraIpString
      {
         get
         {
            if (streamStatistics != null && streamStatistics.Device != null)
            {
               // Device.Ip is dereferenced without a null check, so this getter needs a device
               // that has an Ip object.
               return string.Format(Strings.IpAddressStringFormat, streamStatistics.Device.Ip.IpAddress);
            }

            return string.Empty;
         }
      }

      public string ProtocolString
      {
         get
         {
            if (streamStatistics != null)
            {
               // Live streams get their protocol localized through the converter using the
               // selected culture; recorded streams get a fixed label; any other stream type, or
               // no stream, gives an empty string.
               var vs = streamStatistics.CurrentStream as IVideoStream;
               if (vs != null)
               {
                  return protocolConverter.Convert(vs.Protocol, null, null, SelectedCultureInfo) as string;
               }

               if (streamStatistics.CurrentStream is IRecordedStream)
               {
                  return "Spark Protocol";
               }
            }

            return string.Empty;
         }
      }

      public string UrlString
      {
         get
         {
            if (streamStatistics != null)
            {
               var vs = streamStatistics.CurrentStream as IVideoStream;
               if (vs != null)
               {
                  // Live streams show their Url, recorded streams show their Uid in the same
                  // localized URL format.
                  return string.Format(Strings.UrlStringFormat, vs.Url);
               }

               var rs = streamStatistics.CurrentStream as IRecordedStream;
               if (rs != null)
               {
                  return string.Format(Strings.UrlStringFormat, rs.Uid);
               }
            }

            return string.Empty;
         }
      }

      public string GPUDecodingString
      {
         get
         {
            return string.Empty;
         }
      }

      public string StreamUidDetailsString
      {
         get
         {
            if (streamStatistics != null)
            {
               var vs = streamStatistics.CurrentStream as IVideoStream;
               if (vs != null)
               {
                  // Node may be null; the ?. passes a null name, which string.Format renders as
                  // empty text.
                  return string.Format(Strings.VideoStreamUidDetailsStringFormat, vs.Uid, vs.Node?.Name);
               }

               var rs = streamStatistics.CurrentStream as IRecordedStream;
               if (rs != null)
               {
                  return string.Format(Strings.RecordedStreamUidDetailsStringFormat, rs.Uid, rs.Node?.Name);
               }
            }


            return string.Empty;
         }
      }

      public string DecodedFramePixelFormatString
      {
         get
         {
            return string.Empty;
         }
      }

      public string SynchronizeSubsessionsString
      {
         get
         {
            return string.Empty;
         }
      }

      public string EncoderTypeString
      {
         get
         {
            if (streamStatistics != null && streamStatistics.CurrentStream != null)
            {
               // Despite the property name, the text is the localized stream-name label followed
               // by the current stream's name.
               return String.Format("{0}: {1}", Strings.StreamName, streamStatistics.CurrentStream.Name);
            }

            return string.Empty;
         }
      }
      #endregion

      #region Methods

      /// <summary>
      /// Routes by runtime type, and the first matching branch wins, so a stream that implements
      /// more than one of these interfaces is handled only as the earliest one. A stream already
      /// present by Uid is skipped, and a null from the resolver adds nothing.
      /// </summary>
      private void AddStream(IStream stream)
      {
         if (stream is IRecordedStream)
         {
            IRecordedStream recordedStream = stream as IRecordedStream;
            // A recorded stream needs the playback privilege and must belong to the current video
            // input's RecordedStreams list.
            if (recordedStream.IsPlaybackPrivilegeAcquired && videoInput != null && videoInput.RecordedStreams.Any(rs => rs.Uid == recordedStream.Uid))
            {
               // Recorded streams whose source video streams include one tagged Metadata are left
               // out, as are duplicates by Uid.
               if (!recordedStream.SourceVideoStreams.Any(vs => vs.Tags.Contains(VideoStreamTags.Metadata)) && !RecordedStreams.Any(s => s.Uid == recordedStream.Uid))
               {
                  RecordedStreamViewModel rsvm = viewModelResolver.GetViewModel<RecordedStreamViewModel>();
                  if (rsvm != null)
                  {
                     // The child is initialized with the player that is current now; later player
                     // changes reach it through StreamStatistics_PlayerChanged.
                     rsvm.Initialize(recordedStream, streamStatistics.Player);
                     RecordedStreams.Add(rsvm);
                  }
               }
            }
         }
         else if (stream is IVideoStream)
         {
            IVideoStream liveStream = stream as IVideoStream;
            // A live stream must be enabled, hold the live privilege and belong to the current
            // video input; metadata-tagged streams and duplicates are then skipped.
            if (liveStream.Enabled && liveStream.IsLivePrivilegeAcquired && videoInput != null && videoInput.VideoStreams.Any(vs => vs.Uid == liveStream.Uid))
            {
               if (!liveStream.Tags.Contains(VideoStreamTags.Metadata) && !VideoStreams.Any(s => s.Uid == liveStream.Uid))
               {
                  VideoStreamViewModel vsvm = viewModelResolver.GetViewModel<VideoStreamViewModel>();
                  if (vsvm != null)
                  {
                     vsvm.Initialize(liveStream, streamStatistics.Player);
                     VideoStreams.Add(vsvm);
                  }
               }
            }
         }
         else if (stream is IAnalyticsStreamPerimeter)
         {
            IAnalyticsStreamPerimeter analyticsStream = stream as IAnalyticsStreamPerimeter;
            // A disconnected perimeter stream is admitted with no privilege or membership check; a
            // connected one must be enabled, hold the live privilege and belong to the input's
            // analytics streams.
            if(!analyticsStream.IsConnected || (analyticsStream.IsConnected && analyticsStream.Enabled && analyticsStream.IsLivePrivilegeAcquired && videoInput != null && videoInput.AllAnalyticsStreams.OfType<IAnalyticsStreamPerimeter>().Any(an => an.Uid == analyticsStream.Uid)))
            {
               if(!AnalyticsStreamsPerimeter.Any(an => an.Uid == analyticsStream.Uid))
               {
                  AnalyticsStreamPerimeterViewModel asvm = viewModelResolver.GetViewModel<AnalyticsStreamPerimeterViewModel>();
                  if (asvm != null)
                  {
                     asvm.Initialize(analyticsStream, streamStatistics?.Player);
                     // Adding to this collection raises CollectionChanged, which updates
                     // AreAnalyticsPerimeterAvailable and AreAnalyticsAvailable.
                     AnalyticsStreamsPerimeter.Add(asvm);
                  }
               }
            }
         }
         else if (stream is IAnalyticsStreamOnEdge)
         {
            IAnalyticsStreamOnEdge analyticsStream = stream as IAnalyticsStreamOnEdge;
            // Same admission rule as the perimeter branch: disconnected streams are always
            // admitted, connected ones need enabled, live privilege and membership in the input.
            if (!analyticsStream.IsConnected || (analyticsStream.IsConnected && analyticsStream.Enabled && analyticsStream.IsLivePrivilegeAcquired && videoInput != null && videoInput.AllAnalyticsStreams.OfType<IAnalyticsStreamOnEdge>().Any(an => an.Uid == analyticsStream.Uid)))
            {
               if (!AnalyticsStreamsOnEdge.Any(an => an.Uid == analyticsStream.Uid))
               {
                  AnalyticsStreamOnEdgeViewModel asvm = viewModelResolver.GetViewModel<AnalyticsStreamOnEdgeViewModel>();
                  if (asvm != null)
                  {
                     asvm.Initialize(analyticsStream, streamStatistics?.Player);
                     AnalyticsStreamsOnEdge.Add(asvm);
                  }
               }
            }
         }
      }

      /// <summary>
      /// Finds the child by Uid in the collection that matches the stream's type, removes it and
      /// then disposes it; a stream with no matching child is ignored.
      /// </summary>
      private void RemoveStream(IStream stream)
      {
         if (stream is IRecordedStream)
         {
            RecordedStreamViewModel recordedStreamViewModel = RecordedStreams.FirstOrDefault(rs => rs.Uid == stream.Uid);
            if (recordedStreamViewModel != null)
            {
               RecordedStreams.Remove(recordedStreamViewModel);
               recordedStreamViewModel.Dispose();
            }
         }
         else if(stream is IVideoStream)
         {
            StreamViewModel videoStreamViewModel = VideoStreams.FirstOrDefault(vs => vs.Uid == stream.Uid);
            if (videoStreamViewModel != null)
            {
               VideoStreams.Remove(videoStreamViewModel);
               videoStreamViewModel.Dispose();
            }
         }
         else if(stream is IAnalyticsStreamPerimeter)
         {
            AnalyticsStreamPerimeterViewModel analyticsStreamViewModel = AnalyticsStreamsPerimeter.FirstOrDefault(vs => vs.Uid == stream.Uid);
            if (analyticsStreamViewModel != null)
            {
               AnalyticsStreamsPerimeter.Remove(analyticsStreamViewModel);
               analyticsStreamViewModel.Dispose();
            }
         }
         else if(stream is IAnalyticsStreamOnEdge)
         {
            AnalyticsStreamOnEdgeViewModel analyticsStreamViewModel = AnalyticsStreamsOnEdge.FirstOrDefault(vs => vs.Uid == stream.Uid);
            if (analyticsStreamViewModel != null)
            {
               AnalyticsStreamsOnEdge.Remove(analyticsStreamViewModel);
               analyticsStreamViewModel.Dispose();
            }
         }
      }

      /// <summary>
      /// Takes IEnumerable&lt;StreamViewModel&gt; so all four collections can be passed through
      /// covariance. Each item is disposed, then the list is emptied through the non-generic IList;
      /// null input does nothing.
      /// </summary>
      private void ClearStreams(IEnumerable<StreamViewModel> streams)
      {
         if (streams != null)
         {
            streams.ForEach(s => s.Dispose());
         }
         var sl = streams as IList;
         if(sl != null)
         {
            // On an ObservableCollection this raises a Reset CollectionChanged, which for the
            // analytics collections sets their availability flags back to false.
            sl.Clear();
         }
      }

      /// <summary>
      /// Only acts when the statistics object is also an AbstractSingleVideoInputDeviceViewModel;
      /// otherwise videoInput and the collections keep their previous contents.
      /// </summary>
      private void UpdateDeviceInfo(AbstractSingleVideoInputDeviceViewModel dvm)
      {
         if (dvm != null)
         {
            // If the new VideoInput is null, videoInput becomes null but the old children stay in
            // place, since clearing only happens below.
            videoInput = dvm.VideoInput;
            if (videoInput != null)
            {
               ClearStreams(VideoStreams);
               ClearStreams(RecordedStreams);
               ClearStreams(AnalyticsStreamsPerimeter);
               ClearStreams(AnalyticsStreamsOnEdge);

               // Rebuilds in order: each live stream followed by its recorded streams, then every
               // non-null analytics stream; every candidate still passes through AddStream's
               // filters.
               foreach (var videoStream in videoInput.VideoStreams)
               {
                  AddStream(videoStream);
                  foreach (var recordedStream in videoStream.RecordedStreams)
                  {
                     AddStream(recordedStream);
                  }
               }

               foreach (var analyticsStream in videoInput.AllAnalyticsStreams)
               {
                  if (analyticsStream != null)
                  {
                     AddStream(analyticsStream);
                  }
               }
            }
         }
      }

      /// <summary>
      /// Raises the fifteen display properties in one go; used on Initialize and when the culture
      /// changes, so the localized text is read again.
      /// </summary>
      private void RaiseAllPropertiesOnPropertyChanged()
      {
         OnPropertyChanged(() => CameraIpString);
         OnPropertyChanged(() => CameraNameString);
         OnPropertyChanged(() => StreamFpsString);
         OnPropertyChanged(() => AcquisitionFpsString);
         OnPropertyChanged(() => DecodingFpsString);
         OnPropertyChanged(() => VideoCodecString);
         OnPropertyChanged(() => Bandwidth);
         OnPropertyChanged(() => ProtocolString);
         OnPropertyChanged(() => UrlString);
         OnPropertyChanged(() => GPUDecodingString);
         OnPropertyChanged(() => StreamUidDetailsString);
         OnPropertyChanged(() => FrameSizeString);
         OnPropertyChanged(() => DecodedFramePixelFormatString);
         OnPropertyChanged(() => SynchronizeSubsessionsString);
         OnPropertyChanged(() => EncoderTypeString);
      }

      private void ClientSdk_OnResourceAppear(object sender, ResourceEventArgs e)
      {
         IStream stream = e.Resource as IStream;
         // Resources this client created locally are skipped; the add runs asynchronously on the
         // dispatcher with !disposed as its guard predicate.
         if (stream != null && !e.Resource.IsLocallyCreated)
         {
            dispatcher.SafeAccessAsync(() => { AddStream(stream); }, () => !disposed);
         }
      }

      private void ClientSdk_OnResourceExpire(object sender, ResourceEventArgs e)
      {
         IStream stream = e.Resource as IStream;
         // Mirrors the appear handler: locally removed resources are skipped and removal is
         // marshaled to the dispatcher.
         if (stream != null && !e.Resource.IsLocallyRemoved)
         {
            dispatcher.SafeAccessAsync(() => { RemoveStream(stream); }, () => !disposed);
         }
      }

      private void ClientSdk_OnPrivilegeChanged(object sender, PrivilegeChangedEventArgs e)
      {
         // Only the "live" and "playback" privileges affect which streams are listed; the stream
         // is looked up by the privilege's owner Uid on the event thread.
         if (e.Privilege.Name == "live" || e.Privilege.Name == "playback")
         {
            IStream stream = clientSdk.GetResource<IStream>(e.Privilege.OwnerUid);
            if (stream != null)
            {
               dispatcher.SafeAccessAsync(() =>
               {
                  // On acquire, AddStream still checks the stream's own privilege and membership
                  // flags, so acquiring alone does not guarantee the stream appears.
                  if (e.IsAcquired)
                  {
                     AddStream(stream);
                  }
                  else
                  {
                     RemoveStream(stream);
                  }
               }, () => !disposed);
            }
         }
      }

      private void AttachStreamsStatisticsDeviceEventHandlers(IStreamStatistics _streamStatistics)
      {
         // Subscribes to the device held by the statistics source at this moment; the detach
         // method below must be called with the same source before it is replaced.
         if (_streamStatistics != null && _streamStatistics.Device != null)
         {
            _streamStatistics.Device.OnResourceChanged += Device_OnResourceChanged;
         }
      }

      private void DetachStreamsStatisticsDeviceEventHandlers(IStreamStatistics _streamStatistics)
      {
         if (_streamStatistics?.Device != null)
         {
            _streamStatistics.Device.OnResourceChanged -= Device_OnResourceChanged;
         }
      }

      private void Device_OnResourceChanged(object sender, ResourceEventArgs e)
      {
         // Locally made changes are ignored; other changes to the device refresh only the camera
         // name and IP, on the dispatcher.
         if (!e.Resource.IsLocallyChanged)
         {
            dispatcher.SafeAccessAsync(() =>
            {
               OnPropertyChanged(() => CameraNameString);
               OnPropertyChanged(() => CameraIpString);
            }, () => !disposed);
         }
      }

      /// <summary>
      /// Requires streamStatistics to be non-null; every caller assigns or checks it first. Must be
      /// paired with the detach method below to avoid duplicate subscriptions.
      /// </summary>
      private void AttachEventHandlersToStreamStatistics()
      {
         streamStatistics.StreamParametersChanged += StreamStatistics_OnStreamParametersChanged;
         streamStatistics.FrameSizeChanged += StreamStatistics_OnFrameSizeChanged;
         streamStatistics.CurrentStreamChanged += StreamStatistics_OnCurrentStreamChanged;
         streamStatistics.PlayerChanged += StreamStatistics_PlayerChanged;
      }

      private void DetachEventHandlersToStreamStatistics()
      {
         streamStatistics.StreamParametersChanged -= StreamStatistics_OnStreamParametersChanged;
         streamStatistics.FrameSizeChanged -= StreamStatistics_OnFrameSizeChanged;
         streamStatistics.CurrentStreamChanged -= StreamStatistics_OnCurrentStreamChanged;
         streamStatistics.PlayerChanged -= StreamStatistics_PlayerChanged;
      }

      /// <summary>
      /// Runs on whichever thread raises the event, with no dispatcher marshaling, and only
      /// re-raises the properties that depend on stream parameters.
      /// </summary>
      private void StreamStatistics_OnStreamParametersChanged(object sender, StreamParametersChangedEventHandlerArgs args)
      {
         if (!disposed)
         {
            OnPropertyChanged(() => StreamFpsString);
            OnPropertyChanged(() => DecodingFpsString);
            OnPropertyChanged(() => AcquisitionFpsString);
            OnPropertyChanged(() => Bandwidth);
            OnPropertyChanged(() => VideoCodecString);
         }
      }

      private void StreamStatistics_OnFrameSizeChanged(PropertyValueChangedArgs<System.Windows.Size> e)
      {
         if (!disposed)
         {
            OnPropertyChanged(() => FrameSizeString);
         }
      }

      /// <summary>
      /// A new current stream can change every stream-derived property; only the device-based
      /// camera name and IP are left out.
      /// </summary>
      private void StreamStatistics_OnCurrentStreamChanged(PropertyValueChangedArgs<IStream> e)
      {
         if (!disposed)
         {
            OnPropertyChanged(() => StreamFpsString);
            OnPropertyChanged(() => DecodingFpsString);
            OnPropertyChanged(() => AcquisitionFpsString);
            OnPropertyChanged(() => Bandwidth);
            OnPropertyChanged(() => VideoCodecString);
            OnPropertyChanged(() => ProtocolString);
            OnPropertyChanged(() => UrlString);
            OnPropertyChanged(() => GPUDecodingString);
            OnPropertyChanged(() => StreamUidDetailsString);
            OnPropertyChanged(() => DecodedFramePixelFormatString);
            OnPropertyChanged(() => SynchronizeSubsessionsString);
            OnPropertyChanged(() => EncoderTypeString);
            OnPropertyChanged(() => FrameSizeString);
         }
      }

      private void StreamStatistics_PlayerChanged(PropertyValueChangedArgs<IFrameBufferPlayer> e)
      {
         if(!disposed)
         {
            // Passes the new player to every child; in VideoStreams only VideoStreamViewModel
            // items receive it.
            AnalyticsStreamsOnEdge.ForEach(ans => ans.Player = streamStatistics.Player);
            AnalyticsStreamsPerimeter.ForEach(ans => ans.Player = streamStatistics.Player);
            RecordedStreams.ForEach(ans => ans.Player = streamStatistics.Player);
            VideoStreams.OfType<VideoStreamViewModel>().ForEach(vs => vs.Player = streamStatistics.Player);
         }
      }

      private void AnalyticsStreamsOnEdge_OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
         // E.g. on-edge count drops from 1 to 0 while perimeter holds 2: the on-edge flag becomes
         // false and the overall flag stays true.
         AreAnalyticsOnEdgeAvailable = AnalyticsStreamsOnEdge.Count > 0;
         AreAnalyticsAvailable = AreAnalyticsOnEdgeAvailable || AreAnalyticsPerimeterAvailable;
      }

      private void AnalyticsStreamsPerimeter_OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
         AreAnalyticsPerimeterAvailable = AnalyticsStreamsPerimeter.Count > 0;
         AreAnalyticsAvailable = AreAnalyticsOnEdgeAvailable || AreAnalyticsPerimeterAvailable;
      }

      #endregion

      #region Constructors

      /// <summary>
      /// Each instance creates its own SDK client through the factory and subscribes to its
      /// resource and privilege events; Dispose unsubscribes them.
      /// </summary>
      public StreamsStatisticsViewModel(
         IMessageBroker broker,
         ISmartDispatcher dispatcher,
         ISystemTouchSupported systemTouchSupported,
         IViewModelResolver viewModelResolver,
         IClientSdkFactory clientSdkFactory,
         ICommonSettingsFactory commonSettingsFactory)
         : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
      {
         this.viewModelResolver = viewModelResolver;
         this.clientSdk = clientSdkFactory.Create();
         clientSdk.OnResourceAppear += ClientSdk_OnResourceAppear;
         clientSdk.OnResourceExpire += ClientSdk_OnResourceExpire;
         clientSdk.OnPrivilegeChanged += ClientSdk_OnPrivilegeChanged;

         protocolConverter = new VideoStreamProtocolStringToLocalizedStringConverter();

         disposed = false;

         // The collections are created here, before the CollectionChanged handlers below are
         // attached to them.
         SetInitialPropertyValue(() => RecordedStreams, new ObservableCollection<RecordedStreamViewModel>());
         SetInitialPropertyValue(() => VideoStreams, new ObservableCollection<StreamViewModel>());

         SetInitialPropertyValue(() => AnalyticsStreamsOnEdge, new ObservableCollection<AnalyticsStreamOnEdgeViewModel>());
         SetInitialPropertyValue(() => AnalyticsStreamsPerimeter, new ObservableCollection<AnalyticsStreamPerimeterViewModel>());

         SetInitialPropertyValue(() => AreAnalyticsAvailable, false);
         SetInitialPropertyValue(() => AreAnalyticsOnEdgeAvailable, false);
         SetInitialPropertyValue(() => AreAnalyticsPerimeterAvailable, false);

         AnalyticsStreamsOnEdge.CollectionChanged += AnalyticsStreamsOnEdge_OnCollectionChanged;
         AnalyticsStreamsPerimeter.CollectionChanged += AnalyticsStreamsPerimeter_OnCollectionChanged;

         // A culture change re-raises all display properties, so the localized formats and
         // protocol names are read again.
         PropertyObserver.For(this).Observe(vm => vm.SelectedCulture).Changed += delegate
         {
            RaiseAllPropertiesOnPropertyChanged();
         };
      }

      #endregion

      #region Public methods

      /// <summary>
      /// Order matters: old handlers come off before the field is replaced, new ones go on
      /// afterwards. Calling it again with the same source detaches and reattaches, so handlers
      /// never double up. A null argument is not supported because the statistics handlers are
      /// attached without a null check.
      /// </summary>
      public void Initialize(IStreamStatistics _streamStatistics)
      {
         if (streamStatistics != null)
         {
            DetachEventHandlersToStreamStatistics();
         }
         DetachStreamsStatisticsDeviceEventHandlers(streamStatistics);
         streamStatistics = _streamStatistics;
         AttachStreamsStatisticsDeviceEventHandlers(streamStatistics);
         RaiseAllPropertiesOnPropertyChanged();
         AttachEventHandlersToStreamStatistics();

         // The original argument is cast, so the child collections are rebuilt only for device
         // view models that provide a video input.
         UpdateDeviceInfo(_streamStatistics as AbstractSingleVideoInputDeviceViewModel);
      }

      /// <summary>
      /// Cleanup runs once; later calls skip it but still reach base.Dispose. With disposing false
      /// only the flag is set.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (!this.disposed)
         {
            if (disposing)
            {
               // Detached before ClearStreams runs, so the Reset events it raises no longer update
               // the availability flags, which keep their last values.
               AnalyticsStreamsOnEdge.CollectionChanged -= AnalyticsStreamsOnEdge_OnCollectionChanged;
               AnalyticsStreamsPerimeter.CollectionChanged -= AnalyticsStreamsPerimeter_OnCollectionChanged;

               DetachStreamsStatisticsDeviceEventHandlers(streamStatistics);
               if (streamStatistics != null)
               {
                  DetachEventHandlersToStreamStatistics();
               }
               // Clearing the field makes every display getter return its empty or zero fallback.
               streamStatistics = null;

               clientSdk.OnResourceAppear -= ClientSdk_OnResourceAppear;
               clientSdk.OnResourceExpire -= ClientSdk_OnResourceExpire;
               clientSdk.OnPrivilegeChanged -= ClientSdk_OnPrivilegeChanged;

               // Disposes every child view model and empties the four collections.
               ClearStreams(VideoStreams);
               ClearStreams(RecordedStreams);
               ClearStreams(AnalyticsStreamsOnEdge);
               ClearStreams(AnalyticsStreamsPerimeter);
            }

            disposed = true;
         }

         base.Dispose(disposing);
      }



      #endregion



   }
}

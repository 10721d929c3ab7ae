/*
 * Exposes localized text entries as read-only static string properties on the partial Strings
 * class. Each getter passes a fixed key, spelled exactly like its own property name, to
 * ResourceManager.GetString along with resourceCulture. It returns whatever that call yields, with
 * no caching, trimming or formatting. Both ResourceManager and resourceCulture are read again on
 * every access, so a change to resourceCulture shows up on the next read of any property here. The
 * properties keep no state of their own.
 */
using System;
using Spark.Localization;

namespace Spark.Localization
{
	public partial class Strings
	{
		/// <summary>
		/// Callers read this like a constant, but each read runs a fresh lookup. A value copied
		/// into a local keeps the text for the culture that was current when it was read, even if
		/// resourceCulture changes later.
		/// </summary>
		public static string LongAccurateDateTimeStringFormat 
		{
			get {
				// The string literal, not the property name, decides which entry is read. Renaming
				// only the property leaves the lookup unchanged. Changing only the literal points
				// the getter at a different entry name.
				return ResourceManager.GetString("LongAccurateDateTimeStringFormat", resourceCulture);
			}
		}
		
		/// <summary>
		/// The property has only a get accessor, so assigning to Strings.Lost does not compile.
		/// Entry text can change only through the resource data that ResourceManager reads.
		/// </summary>
		public static string Lost 
		{
			get {
				return ResourceManager.GetString("Lost", resourceCulture);
			}
		}
		
		public static string Lotering 
		{
			get {
				return ResourceManager.GetString("Lotering", resourceCulture);
			}
		}
		
		/// <summary>
		/// Lowest, LowQuality and LowQualityEncoder each pass their own full key. A shared prefix
		/// in the names does not link their lookups.
		/// </summary>
		public static string Lowest 
		{
			get {
				return ResourceManager.GetString("Lowest", resourceCulture);
			}
		}
		
		public static string LowQuality 
		{
			get {
				return ResourceManager.GetString("LowQuality", resourceCulture);
			}
		}
		
		/// <summary>
		/// The key here is the whole name LowQualityEncoder, so the text returned has no dependence
		/// on the LowQuality getter above.
		/// </summary>
		public static string LowQualityEncoder 
		{
			get {
				return ResourceManager.GetString("LowQualityEncoder", resourceCulture);
			}
		}
		
		public static string MacAddress 
		{
			get {
				return ResourceManager.GetString("MacAddress", resourceCulture);
			}
		}
		
		/// <summary>
		/// Static access means no Strings instance is needed. Every caller across the program
		/// shares the same ResourceManager and resourceCulture through these getters.
		/// </summary>
		public static string MainServer 
		{
			get {
				return ResourceManager.GetString("MainServer", resourceCulture);
			}
		}
		
		public static string Maintenance 
		{
			get {
				return ResourceManager.GetString("Maintenance", resourceCulture);
			}
		}
		
		public static string Manage 
		{
			get {
				return ResourceManager.GetString("Manage", resourceCulture);
			}
		}
		
		public static string ManualRecording 
		{
			get {
				return ResourceManager.GetString("ManualRecording", resourceCulture);
			}
		}
		
		public static string ManualRecordingEnabled 
		{
			get {
				return ResourceManager.GetString("ManualRecordingEnabled", resourceCulture);
			}
		}
		
		public static string ManualSettings 
		{
			get {
				return ResourceManager.GetString("ManualSettings", resourceCulture);
			}
		}
		
		/// <summary>
		/// The key literal is copied character for character from the property name, and the
		/// resource entry must carry that exact spelling for this lookup to find it.
		/// </summary>
		public static string ManufacturyName 
		{
			get {
				return ResourceManager.GetString("ManufacturyName", resourceCulture);
			}
		}
		
		/// <summary>
		/// The MapLayer getters that follow all share one prefix, but each keeps its own literal.
		/// Moving or regrouping these properties in the file has no effect on what they return.
		/// </summary>
		public static string MapFoldersAndLayers 
		{
			get {
				return ResourceManager.GetString("MapFoldersAndLayers", resourceCulture);
			}
		}
		
		public static string MapImageChangeScaling 
		{
			get {
				return ResourceManager.GetString("MapImageChangeScaling", resourceCulture);
			}
		}
		
		public static string MapImageDetails 
		{
			get {
				return ResourceManager.GetString("MapImageDetails", resourceCulture);
			}
		}
		
		public static string MapLayerAlias 
		{
			get {
				return ResourceManager.GetString("MapLayerAlias", resourceCulture);
			}
		}
		
		public static string MapLayerBackButton 
		{
			get {
				// MapLayerBackButton and MapLayerForwardButton further down read separate entries.
				// Changing the text of one entry leaves the other unchanged.
				return ResourceManager.GetString("MapLayerBackButton", resourceCulture);
			}
		}
		
		public static string MapLayerBoldTextButton 
		{
			get {
				return ResourceManager.GetString("MapLayerBoldTextButton", resourceCulture);
			}
		}
		
		public static string MapLayerBorderCheck 
		{
			get {
				return ResourceManager.GetString("MapLayerBorderCheck", resourceCulture);
			}
		}
		
		public static string MapLayerChangeImageButton 
		{
			get {
				return ResourceManager.GetString("MapLayerChangeImageButton", resourceCulture);
			}
		}
		
		public static string MapLayerColorList 
		{
			get {
				return ResourceManager.GetString("MapLayerColorList", resourceCulture);
			}
		}
		
		public static string MapLayerDeviceButton 
		{
			get {
				return ResourceManager.GetString("MapLayerDeviceButton", resourceCulture);
			}
		}
		
		public static string MapLayerError 
		{
			get {
				return ResourceManager.GetString("MapLayerError", resourceCulture);
			}
		}
		
		public static string MapLayerFontFamily 
		{
			get {
				// This returns the entry text as stored. Nothing in this getter checks or converts
				// what comes back.
				return ResourceManager.GetString("MapLayerFontFamily", resourceCulture);
			}
		}
		
		public static string MapLayerForwardButton 
		{
			get {
				return ResourceManager.GetString("MapLayerForwardButton", resourceCulture);
			}
		}
		
		public static string MapLayerHomeRootButton 
		{
			get {
				return ResourceManager.GetString("MapLayerHomeRootButton", resourceCulture);
			}
		}
		
		public static string MapLayerHotZoneButton 
		{
			get {
				return ResourceManager.GetString("MapLayerHotZoneButton", resourceCulture);
			}
		}
		
		public static string MapLayerIOButton 
		{
			get {
				return ResourceManager.GetString("MapLayerIOButton", resourceCulture);
			}
		}
		
		public static string MapLayerItalicTextButton 
		{
			get {
				return ResourceManager.GetString("MapLayerItalicTextButton", resourceCulture);
			}
		}
		
		public static string MapLayerLevel 
		{
			get {
				// MapLayerLevel and MapLayerName, just below, are independent lookups with their
				// own keys, even though callers may show them together.
				return ResourceManager.GetString("MapLayerLevel", resourceCulture);
			}
		}
		
		public static string MapLayerName 
		{
			get {
				return ResourceManager.GetString("MapLayerName", resourceCulture);
			}
		}
		
		public static string MapLayerOpacitySlider 
		{
			get {
				return ResourceManager.GetString("MapLayerOpacitySlider", resourceCulture);
			}
		}
		
		public static string MapLayerOutlinedTextButton 
		{
			get {
				return ResourceManager.GetString("MapLayerOutlinedTextButton", resourceCulture);
			}
		}
		
		public static string MapLayerPlaybackModeSwitchLiveMode 
		{
			get {
				return ResourceManager.GetString("MapLayerPlaybackModeSwitchLiveMode", resourceCulture);
			}
		}
		
		public static string MapLayerReferenceLinkButton 
		{
			get {
				return ResourceManager.GetString("MapLayerReferenceLinkButton", resourceCulture);
			}
		}
		
		public static string MapLayerRubberButton 
		{
			get {
				return ResourceManager.GetString("MapLayerRubberButton", resourceCulture);
			}
		}
		
		public static string MapLayerSizeFont 
		{
			get {
				// MapLayerSizeFont and MapLayerSizeTickness read different entries. A rename in
				// the resource data must be mirrored in the matching literal, or the getter keeps
				// asking for the old name.
				return ResourceManager.GetString("MapLayerSizeFont", resourceCulture);
			}
		}
		
		public static string MapLayerSizeTickness 
		{
			get {
				return ResourceManager.GetString("MapLayerSizeTickness", resourceCulture);
			}
		}
		
		public static string MapLayerTextButton 
		{
			get {
				return ResourceManager.GetString("MapLayerTextButton", resourceCulture);
			}
		}
		
		public static string MapLayerUnderlineTextButton 
		{
			get {
				return ResourceManager.GetString("MapLayerUnderlineTextButton", resourceCulture);
			}
		}
		
		public static string MapLayerUnsupportedInPlaybackMode 
		{
			get {
				// The MapLayerPlaybackModeSwitchLiveMode entry above and the
				// MapLayerUnsupportedInPlaybackMode entry here are separate keys. Callers pick one
				// by choosing the property, since the getter takes no argument.
				return ResourceManager.GetString("MapLayerUnsupportedInPlaybackMode", resourceCulture);
			}
		}
		
		public static string MapPrivilegeRemoved 
		{
			get {
				// The MapRelated getters below and MapPrivilegeRemoved all use the same
				// two-argument GetString call. Only the key differs from one to the next.
				return ResourceManager.GetString("MapPrivilegeRemoved", resourceCulture);
			}
		}
		
		public static string MapRelatedIODisconnected 
		{
			get {
				return ResourceManager.GetString("MapRelatedIODisconnected", resourceCulture);
			}
		}
		
		public static string MapRelatedIORemoved 
		{
			get {
				return ResourceManager.GetString("MapRelatedIORemoved", resourceCulture);
			}
		}
		
		public static string MapRelatedSensorDisconnected 
		{
			get {
				return ResourceManager.GetString("MapRelatedSensorDisconnected", resourceCulture);
			}
		}
		
		public static string MapRelatedSensorRemoved 
		{
			get {
				return ResourceManager.GetString("MapRelatedSensorRemoved", resourceCulture);
			}
		}
		
		public static string MapRelatedVideoCamRemoved 
		{
			get {
				// MapRelatedVideoCamRemoved has its own key, separate from the IO and sensor
				// variants above. A shared wording between them would have to be kept in step in
				// the resource data, not here.
				return ResourceManager.GetString("MapRelatedVideoCamRemoved", resourceCulture);
			}
		}
		
		public static string MapViewEditingOnAnotherTile 
		{
			get {
				return ResourceManager.GetString("MapViewEditingOnAnotherTile", resourceCulture);
			}
		}
		
		public static string MaxHighQualityStreamsNumber 
		{
			get {
				// MaxHighQualityStreamsNumber and MaximumNumberOfHighQualityStreams, a few
				// properties below, are two distinct keys. Each is read from its own entry, and
				// neither falls back to the other.
				return ResourceManager.GetString("MaxHighQualityStreamsNumber", resourceCulture);
			}
		}
		
		public static string Maximize 
		{
			get {
				return ResourceManager.GetString("Maximize", resourceCulture);
			}
		}
		
		public static string MaximumBitrate 
		{
			get {
				return ResourceManager.GetString("MaximumBitrate", resourceCulture);
			}
		}
		
		public static string MaximumFps 
		{
			get {
				return ResourceManager.GetString("MaximumFps", resourceCulture);
			}
		}
		
		public static string MaximumNumberOfHighQualityStreams 
		{
			get {
				return ResourceManager.GetString("MaximumNumberOfHighQualityStreams", resourceCulture);
			}
		}
		
		public static string MaximumNumberOfHighQualtyReached 
		{
			get {
				// The literal matches the property name MaximumNumberOfHighQualtyReached exactly.
				// Both must change together if the entry is renamed.
				return ResourceManager.GetString("MaximumNumberOfHighQualtyReached", resourceCulture);
			}
		}
		
		public static string MaximumNumberOfParallelExports 
		{
			get {
				return ResourceManager.GetString("MaximumNumberOfParallelExports", resourceCulture);
			}
		}
		
		public static string MaxPriority 
		{
			get {
				return ResourceManager.GetString("MaxPriority", resourceCulture);
			}
		}
		
		public static string MaxRetention 
		{
			get {
				return ResourceManager.GetString("MaxRetention", resourceCulture);
			}
		}
		
		public static string MaxSize 
		{
			get {
				// MaxSize and MaxSizeCapitolLetters pass different keys. Reading one never yields
				// the other's text, even when the two entries carry related wording.
				return ResourceManager.GetString("MaxSize", resourceCulture);
			}
		}
		
		public static string MaxSizeCapitolLetters 
		{
			get {
				return ResourceManager.GetString("MaxSizeCapitolLetters", resourceCulture);
			}
		}
		
		public static string MaxValueShoulBeGreaterThanMinValue 
		{
			get {
				// The getter returns the message text only. Any comparison of the two values it
				// describes happens in the calling code, because nothing here sees those values.
				return ResourceManager.GetString("MaxValueShoulBeGreaterThanMinValue", resourceCulture);
			}
		}
		
		public static string Mbs 
		{
			get {
				return ResourceManager.GetString("Mbs", resourceCulture);
			}
		}
		
		public static string MediaSourceAlreadyInit 
		{
			get {
				// The MediaSource getters from here to MediaSourceTypeStringFormat form the
				// largest run of one prefix. Each still performs a separate, uncached GetString
				// call on every read.
				return ResourceManager.GetString("MediaSourceAlreadyInit", resourceCulture);
			}
		}
		
		public static string MediaSourceAutoPlaySubscribed 
		{
			get {
				return ResourceManager.GetString("MediaSourceAutoPlaySubscribed", resourceCulture);
			}
		}
		
		public static string MediaSourceAutoPlayUnsubscribed 
		{
			get {
				return ResourceManager.GetString("MediaSourceAutoPlayUnsubscribed", resourceCulture);
			}
		}
		
		public static string MediaSourceDownloadCriticalPerformances 
		{
			get {
				return ResourceManager.GetString("MediaSourceDownloadCriticalPerformances", resourceCulture);
			}
		}
		
		public static string MediaSourceDownloadingInterval 
		{
			get {
				return ResourceManager.GetString("MediaSourceDownloadingInterval", resourceCulture);
			}
		}
		
		public static string MediaSourceDownloadingIntervalInSeconds 
		{
			get {
				return ResourceManager.GetString("MediaSourceDownloadingIntervalInSeconds", resourceCulture);
			}
		}
		
		public static string MediaSourceEncoderTypeIsNotLive 
		{
			get {
				return ResourceManager.GetString("MediaSourceEncoderTypeIsNotLive", resourceCulture);
			}
		}
		
		public static string MediaSourceEncoderTypeIsNotRecorded 
		{
			get {
				return ResourceManager.GetString("MediaSourceEncoderTypeIsNotRecorded", resourceCulture);
			}
		}
		
		public static string MediaSourceError 
		{
			get {
				// MediaSourceError is looked up by its own key. It is not a parent or fallback for
				// the more specific MediaSource error keys below.
				return ResourceManager.GetString("MediaSourceError", resourceCulture);
			}
		}
		
		public static string MediaSourceFailedToInitialize 
		{
			get {
				return ResourceManager.GetString("MediaSourceFailedToInitialize", resourceCulture);
			}
		}
		
		public static string MediaSourceFaulted 
		{
			get {
				return ResourceManager.GetString("MediaSourceFaulted", resourceCulture);
			}
		}
		
		/// <summary>
		/// MediaSourceFaulted and MediaSourceFaultedNoArgs read separate entries. GetString here is
		/// given only a key and a culture, so a caller wanting the variant without arguments must
		/// read this property rather than pass anything in.
		/// </summary>
		public static string MediaSourceFaultedNoArgs 
		{
			get {
				return ResourceManager.GetString("MediaSourceFaultedNoArgs", resourceCulture);
			}
		}
		
		public static string MediaSourceFpsStringFormat 
		{
			get {
				// The getter does no formatting. Any placeholder filling for this entry is left to
				// the caller after the raw text is returned.
				return ResourceManager.GetString("MediaSourceFpsStringFormat", resourceCulture);
			}
		}
		
		public static string MediaSourceFrameSize 
		{
			get {
				return ResourceManager.GetString("MediaSourceFrameSize", resourceCulture);
			}
		}
		
		public static string MediaSourceFrameSizeContent 
		{
			get {
				// MediaSourceFrameSize above and MediaSourceFrameSizeContent here are independent
				// keys, so their texts can be changed separately.
				return ResourceManager.GetString("MediaSourceFrameSizeContent", resourceCulture);
			}
		}
		
		public static string MediaSourceGetFrameDuration 
		{
			get {
				return ResourceManager.GetString("MediaSourceGetFrameDuration", resourceCulture);
			}
		}
		
		public static string MediaSourceGetFrameIndex 
		{
			get {
				return ResourceManager.GetString("MediaSourceGetFrameIndex", resourceCulture);
			}
		}
		
		public static string MediaSourceGetFrameTimestamp 
		{
			get {
				return ResourceManager.GetString("MediaSourceGetFrameTimestamp", resourceCulture);
			}
		}
		
		public static string MediaSourceGetNextFrameError 
		{
			get {
				// The next-frame and previous-frame error texts, here and just below, come from
				// two keys. Each getter returns only its own entry.
				return ResourceManager.GetString("MediaSourceGetNextFrameError", resourceCulture);
			}
		}
		
		public static string MediaSourceGetPreviousFrameError 
		{
			get {
				return ResourceManager.GetString("MediaSourceGetPreviousFrameError", resourceCulture);
			}
		}
		
		public static string MediaSourceIdNotExists 
		{
			get {
				return ResourceManager.GetString("MediaSourceIdNotExists", resourceCulture);
			}
		}
		
		public static string MediaSourceNoRecordingsForTheSpecifiedTimeRange 
		{
			get {
				return ResourceManager.GetString("MediaSourceNoRecordingsForTheSpecifiedTimeRange", resourceCulture);
			}
		}
		
		public static string MediaSourceObjectBadAlloc 
		{
			get {
				return ResourceManager.GetString("MediaSourceObjectBadAlloc", resourceCulture);
			}
		}
		
		public static string MediaSourceParametersAreNull 
		{
			get {
				return ResourceManager.GetString("MediaSourceParametersAreNull", resourceCulture);
			}
		}
		
		public static string MediaSourcePaused 
		{
			get {
				// MediaSourcePaused, MediaSourcePauseError and MediaSourcePausing are three keys
				// that differ only in their endings. Each literal must match its entry exactly,
				// and a one-letter difference selects a different entry.
				return ResourceManager.GetString("MediaSourcePaused", resourceCulture);
			}
		}
		
		public static string MediaSourcePauseError 
		{
			get {
				return ResourceManager.GetString("MediaSourcePauseError", resourceCulture);
			}
		}
		
		public static string MediaSourcePausing 
		{
			get {
				return ResourceManager.GetString("MediaSourcePausing", resourceCulture);
			}
		}
		
		public static string MediaSourcePixelFormatNotSupported 
		{
			get {
				return ResourceManager.GetString("MediaSourcePixelFormatNotSupported", resourceCulture);
			}
		}
		
		public static string MediaSourcePlaybackCriticalPerformances 
		{
			get {
				return ResourceManager.GetString("MediaSourcePlaybackCriticalPerformances", resourceCulture);
			}
		}
		
		public static string MediaSourcePlaying 
		{
			get {
				return ResourceManager.GetString("MediaSourcePlaying", resourceCulture);
			}
		}
		
		public static string MediaSourcePlayingAllThumbnails 
		{
			get {
				// The thumbnails and interval variants that follow are all separate keys. Adding a
				// new variant means adding a property of this same shape whose literal equals the
				// new entry name.
				return ResourceManager.GetString("MediaSourcePlayingAllThumbnails", resourceCulture);
			}
		}
		
		public static string MediaSourcePlayingAllThumbnailsInterval 
		{
			get {
				return ResourceManager.GetString("MediaSourcePlayingAllThumbnailsInterval", resourceCulture);
			}
		}
		
		public static string MediaSourcePlayingInterval 
		{
			get {
				return ResourceManager.GetString("MediaSourcePlayingInterval", resourceCulture);
			}
		}
		
		public static string MediaSourcePlayingIntervalInSeconds 
		{
			get {
				// MediaSourcePlayingIntervalInSeconds and MediaSourcePlayingInterval just above
				// read distinct entries. One does not derive its text from the other.
				return ResourceManager.GetString("MediaSourcePlayingIntervalInSeconds", resourceCulture);
			}
		}
		
		public static string MediaSourcePlayingThumbnails 
		{
			get {
				return ResourceManager.GetString("MediaSourcePlayingThumbnails", resourceCulture);
			}
		}
		
		public static string MediaSourcePlayingThumbnailsInterval 
		{
			get {
				return ResourceManager.GetString("MediaSourcePlayingThumbnailsInterval", resourceCulture);
			}
		}
		
		public static string MediaSourceStarted 
		{
			get {
				return ResourceManager.GetString("MediaSourceStarted", resourceCulture);
			}
		}
		
		public static string MediaSourceStartError 
		{
			get {
				return ResourceManager.GetString("MediaSourceStartError", resourceCulture);
			}
		}
		
		public static string MediaSourceStarting 
		{
			get {
				return ResourceManager.GetString("MediaSourceStarting", resourceCulture);
			}
		}
		
		public static string MediaSourceStatusFaultedUnableToReceiveStream 
		{
			get {
				// The text returned here is the stored entry for this key in resourceCulture. This
				// getter neither combines it with a status value nor appends one.
				return ResourceManager.GetString("MediaSourceStatusFaultedUnableToReceiveStream", resourceCulture);
			}
		}
		
		public static string MediaSourceStopError 
		{
			get {
				return ResourceManager.GetString("MediaSourceStopError", resourceCulture);
			}
		}
		
		public static string MediaSourceStopped 
		{
			get {
				return ResourceManager.GetString("MediaSourceStopped", resourceCulture);
			}
		}
		
		public static string MediaSourceStoppedEndStream 
		{
			get {
				return ResourceManager.GetString("MediaSourceStoppedEndStream", resourceCulture);
			}
		}
		
		public static string MediaSourceStopping 
		{
			get {
				return ResourceManager.GetString("MediaSourceStopping", resourceCulture);
			}
		}
		
		public static string MediaSourceTypeStringFormat 
		{
			get {
				// As with the frames-per-second entry, this getter hands back raw text without
				// formatting it. Callers supply any values themselves.
				return ResourceManager.GetString("MediaSourceTypeStringFormat", resourceCulture);
			}
		}
		
		public static string MediaSourePauseNotSupported 
		{
			get {
				// The literal matches the property name MediaSourePauseNotSupported exactly. A
				// resource entry under any other spelling would not be found by this getter.
				return ResourceManager.GetString("MediaSourePauseNotSupported", resourceCulture);
			}
		}
		
		public static string MediaSoureTrickPlayNotSupported 
		{
			get {
				// MediaSoureTrickPlayNotSupported is matched by the same exact-spelling rule as
				// the property above it. Both literals must be kept identical to their entry
				// names.
				return ResourceManager.GetString("MediaSoureTrickPlayNotSupported", resourceCulture);
			}
		}
		
		public static string MediumQuality 
		{
			get {
				return ResourceManager.GetString("MediumQuality", resourceCulture);
			}
		}
		
		public static string Memory 
		{
			get {
				return ResourceManager.GetString("Memory", resourceCulture);
			}
		}
		
		public static string MemoryLoad 
		{
			get {
				return ResourceManager.GetString("MemoryLoad", resourceCulture);
			}
		}
		
		public static string MemoryLoadCritical 
		{
			get {
				// MemoryLoad and MemoryLoadCritical are two keys, so the critical message can be
				// worded independently of the plain load label.
				return ResourceManager.GetString("MemoryLoadCritical", resourceCulture);
			}
		}
		
		public static string Menu 
		{
			get {
				return ResourceManager.GetString("Menu", resourceCulture);
			}
		}
		
		public static string Message 
		{
			get {
				return ResourceManager.GetString("Message", resourceCulture);
			}
		}
		
		public static string Metadata 
		{
			get {
				return ResourceManager.GetString("Metadata", resourceCulture);
			}
		}
		
		public static string MiddleCenter 
		{
			get {
				return ResourceManager.GetString("MiddleCenter", resourceCulture);
			}
		}
		
		public static string MiddleLeft 
		{
			get {
				// MiddleCenter, MiddleLeft and MiddleRight each return one entry. Callers mapping
				// a position to a label choose the property; this file holds no mapping between
				// them.
				return ResourceManager.GetString("MiddleLeft", resourceCulture);
			}
		}
		
		public static string MiddleRight 
		{
			get {
				return ResourceManager.GetString("MiddleRight", resourceCulture);
			}
		}
		
		public static string Min 
		{
			get {
				return ResourceManager.GetString("Min", resourceCulture);
			}
		}
		
		public static string Minimize 
		{
			get {
				return ResourceManager.GetString("Minimize", resourceCulture);
			}
		}
		
		public static string MinPriority 
		{
			get {
				return ResourceManager.GetString("MinPriority", resourceCulture);
			}
		}
		
		public static string MinSizeCapitolLetters 
		{
			get {
				// MinSizeCapitolLetters pairs by name with MaxSizeCapitolLetters, but the two
				// lookups are unrelated in code. Each reads only its own key.
				return ResourceManager.GetString("MinSizeCapitolLetters", resourceCulture);
			}
		}
		
		public static string Minute 
		{
			get {
				return ResourceManager.GetString("Minute", resourceCulture);
			}
		}
		
		public static string Minutes 
		{
			get {
				// Minute and Minutes are separate entries. Choosing the singular or the plural is
				// up to the caller, since these getters take no count.
				return ResourceManager.GetString("Minutes", resourceCulture);
			}
		}
		
		public static string Model 
		{
			get {
				return ResourceManager.GetString("Model", resourceCulture);
			}
		}
		
		public static string ModelName 
		{
			get {
				return ResourceManager.GetString("ModelName", resourceCulture);
			}
		}
		
		public static string ModuleIdDisconnecting 
		{
			get {
				// This key is read with the same culture as all the others. A caller wanting a
				// different language must change resourceCulture before reading, not pass a
				// culture here.
				return ResourceManager.GetString("ModuleIdDisconnecting", resourceCulture);
			}
		}
		
		public static string ModuleNotConnected 
		{
			get {
				return ResourceManager.GetString("ModuleNotConnected", resourceCulture);
			}
		}
		
		public static string Monday 
		{
			get {
				return ResourceManager.GetString("Monday", resourceCulture);
			}
		}
		
		public static string More 
		{
			get {
				return ResourceManager.GetString("More", resourceCulture);
			}
		}
		
		public static string MoreInformations 
		{
			get {
				return ResourceManager.GetString("MoreInformations", resourceCulture);
			}
		}
		
		public static string Motion 
		{
			get {
				return ResourceManager.GetString("Motion", resourceCulture);
			}
		}
		
		public static string MotionDetect 
		{
			get {
				return ResourceManager.GetString("MotionDetect", resourceCulture);
			}
		}
		
		public static string Mounted 
		{
			get {
				return ResourceManager.GetString("Mounted", resourceCulture);
			}
		}
		
		public static string MountError 
		{
			get {
				return ResourceManager.GetString("MountError", resourceCulture);
			}
		}
		
		public static string Mounting 
		{
			get {
				return ResourceManager.GetString("Mounting", resourceCulture);
			}
		}
		
		public static string MountPercentage 
		{
			get {
				// MountPercentage returns text only. Any percentage value shown beside it is
				// supplied by the caller.
				return ResourceManager.GetString("MountPercentage", resourceCulture);
			}
		}
		
		public static string MountState 
		{
			get {
				return ResourceManager.GetString("MountState", resourceCulture);
			}
		}
		
		public static string MoveRangeTimeHere 
		{
			get {
				return ResourceManager.GetString("MoveRangeTimeHere", resourceCulture);
			}
		}
		
		public static string MoveStartTimeOfRangeTimeHere 
		{
			get {
				// The three MoveRangeTime keys here and just around it are independent lookups
				// that return only label text. Nothing in these getters reads or changes a time
				// range.
				return ResourceManager.GetString("MoveStartTimeOfRangeTimeHere", resourceCulture);
			}
		}
		
		public static string MoveStopTimeOfRangeTimeHere 
		{
			get {
				return ResourceManager.GetString("MoveStopTimeOfRangeTimeHere", resourceCulture);
			}
		}
		
		public static string MultipleAlarmsSelectedPreviewDisabledMessage 
		{
			get {
				return ResourceManager.GetString("MultipleAlarmsSelectedPreviewDisabledMessage", resourceCulture);
			}
		}
		
		public static string MultipleAlarmsSelection 
		{
			get {
				return ResourceManager.GetString("MultipleAlarmsSelection", resourceCulture);
			}
		}
		
		public static string MustBeGreaterThenZero 
		{
			get {
				// The literal MustBeGreaterThenZero matches its property name exactly and must
				// stay identical to the resource entry name for the lookup to hit it.
				return ResourceManager.GetString("MustBeGreaterThenZero", resourceCulture);
			}
		}
		
		public static string MustSelectOnlyOneCameraModelToSeeTheAvailableOptions 
		{
			get {
				return ResourceManager.GetString("MustSelectOnlyOneCameraModelToSeeTheAvailableOptions", resourceCulture);
			}
		}
		
		public static string NA 
		{
			get {
				// NA, NotApplicable and NotAvailable further down are three separate keys. Code
				// that needs one of them must read that exact property, because none is derived
				// from another.
				return ResourceManager.GetString("NA", resourceCulture);
			}
		}
		
		public static string Name 
		{
			get {
				return ResourceManager.GetString("Name", resourceCulture);
			}
		}
		
		public static string NameCannotBeEmpty 
		{
			get {
				return ResourceManager.GetString("NameCannotBeEmpty", resourceCulture);
			}
		}
		
		public static string NameCannotStartOrEndWithSpace 
		{
			get {
				// This getter only supplies the message text. Checking for leading or trailing
				// spaces is done by whatever calls it.
				return ResourceManager.GetString("NameCannotStartOrEndWithSpace", resourceCulture);
			}
		}
		
		public static string NegateEvent 
		{
			get {
				return ResourceManager.GetString("NegateEvent", resourceCulture);
			}
		}
		
		public static string Network 
		{
			get {
				return ResourceManager.GetString("Network", resourceCulture);
			}
		}
		
		public static string NetworkConfigurationChanged 
		{
			get {
				return ResourceManager.GetString("NetworkConfigurationChanged", resourceCulture);
			}
		}
		
		public static string NetworkConfigurationFailed 
		{
			get {
				return ResourceManager.GetString("NetworkConfigurationFailed", resourceCulture);
			}
		}
		
		public static string NetworkConfigurations 
		{
			get {
				return ResourceManager.GetString("NetworkConfigurations", resourceCulture);
			}
		}
		
		public static string NetworkConnectionNotAvailable 
		{
			get {
				return ResourceManager.GetString("NetworkConnectionNotAvailable", resourceCulture);
			}
		}
		
		public static string NetworkUpgrading 
		{
			get {
				// Each Network getter re-reads resourceCulture when accessed. A culture switch
				// between reading NetworkConfigurations and NetworkUpgrading yields texts in
				// different cultures.
				return ResourceManager.GetString("NetworkUpgrading", resourceCulture);
			}
		}
		
		public static string NewAliasName 
		{
			get {
				return ResourceManager.GetString("NewAliasName", resourceCulture);
			}
		}
		
		public static string NewFolder 
		{
			get {
				return ResourceManager.GetString("NewFolder", resourceCulture);
			}
		}
		
		public static string NewMapLayer 
		{
			get {
				return ResourceManager.GetString("NewMapLayer", resourceCulture);
			}
		}
		
		public static string NewMapName 
		{
			get {
				return ResourceManager.GetString("NewMapName", resourceCulture);
			}
		}
		
		public static string NewPasswordMustBeDifferentFromCurrentPassword 
		{
			get {
				// The getter returns the message alone. Comparing the two passwords it mentions is
				// outside this code.
				return ResourceManager.GetString("NewPasswordMustBeDifferentFromCurrentPassword", resourceCulture);
			}
		}
		
		public static string NewQuad 
		{
			get {
				return ResourceManager.GetString("NewQuad", resourceCulture);
			}
		}
		
		public static string Next 
		{
			get {
				return ResourceManager.GetString("Next", resourceCulture);
			}
		}
		
		public static string NextAlarm 
		{
			get {
				return ResourceManager.GetString("NextAlarm", resourceCulture);
			}
		}
		
		public static string NextArrow 
		{
			get {
				return ResourceManager.GetString("NextArrow", resourceCulture);
			}
		}
		
		public static string NextFrame 
		{
			get {
				return ResourceManager.GetString("NextFrame", resourceCulture);
			}
		}
		
		public static string NextRecordingOptions 
		{
			get {
				return ResourceManager.GetString("NextRecordingOptions", resourceCulture);
			}
		}
		
		public static string NorvarenChannelLicenseTitle 
		{
			get {
				// The Norvaren keys share a prefix and nothing else. Each of these four getters
				// resolves its own entry.
				return ResourceManager.GetString("NorvarenChannelLicenseTitle", resourceCulture);
			}
		}
		
		public static string NorvarenDefaultLiveEncoder 
		{
			get {
				return ResourceManager.GetString("NorvarenDefaultLiveEncoder", resourceCulture);
			}
		}
		
		public static string NorvarenPortIsInvalid 
		{
			get {
				return ResourceManager.GetString("NorvarenPortIsInvalid", resourceCulture);
			}
		}
		
		public static string NorvarenUsedLicensesTitle 
		{
			get {
				return ResourceManager.GetString("NorvarenUsedLicensesTitle", resourceCulture);
			}
		}
		
		public static string No 
		{
			get {
				// No is one of the shortest keys here. Like the rest, it is matched as a whole, so
				// it does not pick up entries such as NoAnswerLog that start with the same
				// letters.
				return ResourceManager.GetString("No", resourceCulture);
			}
		}
		
		public static string NoAnswerLog 
		{
			get {
				return ResourceManager.GetString("NoAnswerLog", resourceCulture);
			}
		}
		
		public static string NoAnswerReceived 
		{
			get {
				return ResourceManager.GetString("NoAnswerReceived", resourceCulture);
			}
		}
		
		public static string NoCamerasAvailableAddCameraToRecorderAndRetry 
		{
			get {
				return ResourceManager.GetString("NoCamerasAvailableAddCameraToRecorderAndRetry", resourceCulture);
			}
		}
		
		public static string NoCommandLog 
		{
			get {
				return ResourceManager.GetString("NoCommandLog", resourceCulture);
			}
		}
		
		public static string NoCommandSendLog 
		{
			get {
				return ResourceManager.GetString("NoCommandSendLog", resourceCulture);
			}
		}
		
		public static string NoConfiguredRecorderEncoder 
		{
			get {
				return ResourceManager.GetString("NoConfiguredRecorderEncoder", resourceCulture);
			}
		}
		
		public static string Node 
		{
			get {
				return ResourceManager.GetString("Node", resourceCulture);
			}
		}
		
		public static string NodeCannotSendConnectionParamertersChangeCommandWarning 
		{
			get {
				// The literal repeats the property name exactly, including Paramerters. A resource
				// entry spelled any other way would not be matched by this key.
				return ResourceManager.GetString("NodeCannotSendConnectionParamertersChangeCommandWarning", resourceCulture);
			}
		}
		
		public static string NodeChangedConnectionParametersWarning 
		{
			get {
				return ResourceManager.GetString("NodeChangedConnectionParametersWarning", resourceCulture);
			}
		}
		
		public static string NodeDeleteWarningForEvents 
		{
			get {
				return ResourceManager.GetString("NodeDeleteWarningForEvents", resourceCulture);
			}
		}
		
		public static string NodeDeleteWarningForRelations 
		{
			get {
				return ResourceManager.GetString("NodeDeleteWarningForRelations", resourceCulture);
			}
		}
		
		public static string NodeFQDNCannotBeNullOrEmpty 
		{
			get {
				// The three NodeFQDN getters after this one are separate lookups. None of them
				// validates a name; they only return stored text.
				return ResourceManager.GetString("NodeFQDNCannotBeNullOrEmpty", resourceCulture);
			}
		}
		
		public static string NodeFQDNInfoMessage 
		{
			get {
				return ResourceManager.GetString("NodeFQDNInfoMessage", resourceCulture);
			}
		}
		
		public static string NodeFQDNTitle 
		{
			get {
				return ResourceManager.GetString("NodeFQDNTitle", resourceCulture);
			}
		}
		
		public static string NodeFQDNWrongFormat 
		{
			get {
				return ResourceManager.GetString("NodeFQDNWrongFormat", resourceCulture);
			}
		}
		
		public static string NoDeviceAvailableTryToRunANewScanOperation 
		{
			get {
				return ResourceManager.GetString("NoDeviceAvailableTryToRunANewScanOperation", resourceCulture);
			}
		}
		
		public static string NoDeviceDeleted 
		{
			get {
				return ResourceManager.GetString("NoDeviceDeleted", resourceCulture);
			}
		}
		
		public static string NodeVolatileConnection 
		{
			get {
				return ResourceManager.GetString("NodeVolatileConnection", resourceCulture);
			}
		}
		
		public static string NoEventsAvailableForThisCategory 
		{
			get {
				return ResourceManager.GetString("NoEventsAvailableForThisCategory", resourceCulture);
			}
		}
		
		public static string NoLicenseAvailable 
		{
			get {
				return ResourceManager.GetString("NoLicenseAvailable", resourceCulture);
			}
		}
		
		public static string NoManualTrigger 
		{
			get {
				return ResourceManager.GetString("NoManualTrigger", resourceCulture);
			}
		}
		
		public static string NoMapLayerLinked 
		{
			get {
				return ResourceManager.GetString("NoMapLayerLinked", resourceCulture);
			}
		}
		
		public static string NoMediaSourceEncoderDefined 
		{
			get {
				return ResourceManager.GetString("NoMediaSourceEncoderDefined", resourceCulture);
			}
		}
		
		public static string None 
		{
			get {
				// None and NoneFemale read different entries. A caller that needs the grammatical
				// variant must choose NoneFemale itself, since the getter takes no gender
				// argument.
				return ResourceManager.GetString("None", resourceCulture);
			}
		}
		
		public static string NoneFemale 
		{
			get {
				return ResourceManager.GetString("NoneFemale", resourceCulture);
			}
		}
		
		public static string NoRecordedStreamsAvailableOrEnabled 
		{
			get {
				return ResourceManager.GetString("NoRecordedStreamsAvailableOrEnabled", resourceCulture);
			}
		}
		
		public static string NoRecordedStreamsConfiguredForDevice 
		{
			get {
				return ResourceManager.GetString("NoRecordedStreamsConfiguredForDevice", resourceCulture);
			}
		}
		
		public static string NoRecordedStreamsPrivileges 
		{
			get {
				return ResourceManager.GetString("NoRecordedStreamsPrivileges", resourceCulture);
			}
		}
		
		public static string NoRecordingsInSpecifiedTime 
		{
			get {
				return ResourceManager.GetString("NoRecordingsInSpecifiedTime", resourceCulture);
			}
		}
		
		public static string NoRecordingsInSpecifiedVideoExportFormat 
		{
			get {
				return ResourceManager.GetString("NoRecordingsInSpecifiedVideoExportFormat", resourceCulture);
			}
		}
		
		public static string NoSaveZip 
		{
			get {
				// NoSaveZip is fetched by the same single-key call. The text is returned as
				// stored, with nothing appended.
				return ResourceManager.GetString("NoSaveZip", resourceCulture);
			}
		}
		
		public static string NoSourcesAvailable 
		{
			get {
				return ResourceManager.GetString("NoSourcesAvailable", resourceCulture);
			}
		}
		
		public static string NoSourcesAvailableForThisEvent 
		{
			get {
				return ResourceManager.GetString("NoSourcesAvailableForThisEvent", resourceCulture);
			}
		}
		
		public static string NoSourcesSelected 
		{
			get {
				return ResourceManager.GetString("NoSourcesSelected", resourceCulture);
			}
		}
		
		public static string Not 
		{
			get {
				// Not and NotOperator, a few properties below, are separate keys. Reading Not
				// never returns the operator label or the reverse.
				return ResourceManager.GetString("Not", resourceCulture);
			}
		}
		
		public static string NotAllStepsCompleted 
		{
			get {
				return ResourceManager.GetString("NotAllStepsCompleted", resourceCulture);
			}
		}
		
		public static string NotApplicable 
		{
			get {
				return ResourceManager.GetString("NotApplicable", resourceCulture);
			}
		}
		
		public static string NotAvailable 
		{
			get {
				return ResourceManager.GetString("NotAvailable", resourceCulture);
			}
		}
		
		public static string Note 
		{
			get {
				return ResourceManager.GetString("Note", resourceCulture);
			}
		}
		
		public static string NotEnoughPrivileges 
		{
			get {
				return ResourceManager.GetString("NotEnoughPrivileges", resourceCulture);
			}
		}
		
		public static string NotFound 
		{
			get {
				return ResourceManager.GetString("NotFound", resourceCulture);
			}
		}
		
		public static string Notifications 
		{
			get {
				return ResourceManager.GetString("Notifications", resourceCulture);
			}
		}
		
		public static string NoTileSelected 
		{
			get {
				return ResourceManager.GetString("NoTileSelected", resourceCulture);
			}
		}
		
		public static string NotLicensed 
		{
			get {
				// NotLicensed and NotLicensedCameras are independent entries, so the general and
				// the camera-specific wording can differ.
				return ResourceManager.GetString("NotLicensed", resourceCulture);
			}
		}
		
		public static string NotLicensedCameras 
		{
			get {
				return ResourceManager.GetString("NotLicensedCameras", resourceCulture);
			}
		}
		
		public static string NotOperator 
		{
			get {
				return ResourceManager.GetString("NotOperator", resourceCulture);
			}
		}
		
		public static string NoTrialLicense 
		{
			get {
				return ResourceManager.GetString("NoTrialLicense", resourceCulture);
			}
		}
		
		public static string NotSet 
		{
			get {
				// NotSet is handled the same way as every property above. Extending the set means
				// adding another get-only static property whose literal equals the new entry name.
				return ResourceManager.GetString("NotSet", resourceCulture);
			}
		}
	}
}

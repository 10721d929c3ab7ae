using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Players;
using Spark.Client.Sdk.Protocol.Factories;
using Spark.Interop.MediaData;

namespace Spark.Client.Sdk.Protocol
{
  /// <summary>
  /// Base class for live streams.
  /// </summary>
  internal abstract class LiveStream : Stream, ILiveStream
  {
    #region Fields

    /// <summary>
    /// Associated recorded streams.
    /// </summary>
    private List<RecordedStream> recordedStreams;

    /// <summary>
    /// The associated recorded streams lock.
    /// </summary>
    private ReaderWriterLockSlim recordedStreamsLock;

    /// <summary>
    /// The disposed flag.
    /// </summary>
    private bool disposed;

    #endregion Fields

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="LiveStream"/> class.
    /// </summary>
    /// <param name="resourcesFactory">
    /// The factory to use for the creation of this instance.
    /// </param>
    /// <param name="playersFactory">
    /// The factory to use to create a player this instance.
    /// </param>
    protected LiveStream(ResourcesFactory resourcesFactory, PlayersFactory playersFactory)
      : base(resourcesFactory, playersFactory)
    {
      this.recordedStreams = new List<RecordedStream>();
      this.recordedStreamsLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
      this.disposed = false;
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    /// Gets the device to which this stream is related.
    /// </summary>
    public abstract Guid RelatedDeviceUid { get; }

    /// <summary>
    /// Gets the device to which this stream is related.
    /// </summary>
    public abstract IDevice RelatedDevice { get; }

    /// <summary>
    /// Gets the display name.
    /// </summary>
    public override string DisplayName
    {
      get
      {
        IDevice device = this.RelatedDevice;
        if (device != null && !this.Name.StartsWith(string.Format("{0} -", device.Name), StringComparison.InvariantCultureIgnoreCase))
        {
          return string.Format("{0} - {1}", device.Name, this.Name);
        }

        return base.DisplayName;
      }
    }
    #endregion Properties

    #region Privileges

    /// <summary>
    /// Gets a value indicating whether update of BB db of privilege 'Stream'
    ///  on underlying resource for calling user is acquired or not.
    /// </summary>
    [ElementName("live")]
    public bool IsLivePrivilegeAcquired
    {
      get { return IsPrivilegeAcquired(() => IsLivePrivilegeAcquired); }
    }

    /// <summary>
    /// IsLivePrivilegeAcquired changed event.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1040")]
    public event PrivilegeChangedEventHandler OnLivePrivilegeChanged;

    /// <summary>
    /// Fire IsLivePrivilegeAcquired changed event.
    /// </summary>
    /// <param name="e">The event data.</param>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
    internal override void FireOnPrivilegeChanged(PrivilegeChangedEventArgs e)
    {
      if (e.Privilege.IsNamed(() => IsLivePrivilegeAcquired))
      {
        if (this.OnLivePrivilegeChanged != null)
        {
          this.OnLivePrivilegeChanged(this, e);
        }
      }

      base.FireOnPrivilegeChanged(e);
    }

    #endregion

    #region Method - CreateLivePlayer

    /// <summary>
    /// Creates a video player based on this stream.
    /// </summary>
    /// <param name="parameters">The player parameters.</param>
    /// <returns>A video player</returns>
    public ILivePlayer CreateLivePlayer(LivePlayerParameters parameters)
    {
      return this.playersFactory.CreateLivePlayer(parameters, this);
    }

    #endregion Method - CreateLivePlayer
    #region Method - ReleasePlayer

    /// <summary>
    /// Releases the video player associated with specified identifier.
    /// </summary>
    /// <param name="player">
    /// The player to release.
    /// </param>
    public void ReleasePlayer(ILivePlayer player)
    {
      this.playersFactory.Release(player);
    }

    #endregion Method - ReleasePlayer

    #region Method - SelectBestRecordedStream

    /// <summary>
    /// Gets the associated recorded streams.
    /// </summary>
    public IEnumerable<IRecordedStream> RecordedStreams
    {
      get
      {
        if (this.disposed)
        {
          return new RecordedStream[0];
        }

        this.recordedStreamsLock.EnterReadLock();
        try
        {
          return this.recordedStreams.ToArray();
        }
        finally
        {
          this.recordedStreamsLock.ExitReadLock();
        }
      }
    }

    /// <summary>
    /// Selects the best recorded stream.
    /// </summary>
    /// <returns>The best found recorded stream or null if none.</returns>
    public IRecordedStream SelectBestRecordedStream()
    {
      RecordedStream[] recordedStreamArray = (RecordedStream[])this.RecordedStreams;
      int recordedStreamsCount = recordedStreamArray.Length;
      switch (recordedStreamsCount)
      {
        case 0:
          return null;
        case 1:
          return recordedStreamArray[0];
      }

      RecordedStream selectedRecordedStream = recordedStreamArray.FirstOrDefault(rs => rs.NodeUid == this.NodeUid);
      if (selectedRecordedStream != null)
      {
        return selectedRecordedStream;
      }

      if (Node != null)
      {
        selectedRecordedStream = recordedStreamArray.FirstOrDefault(rs => Node.AreNodeAddressEquals(rs.Node));
        if (selectedRecordedStream != null)
        {
          return selectedRecordedStream;
        }
      }

      return recordedStreamArray.FirstOrDefault();
    }
    #endregion Method - SelectBestRecordedStream

    #region Other methods

    /// <summary>
    /// Creates a MediaSourceParameters for this live stream.
    /// </summary>
    /// <returns>A MediaSourceParameters or { null } if this is not possible.</returns>
    internal MediaSourceParameters CreateMediaSourceParameters()
    {
      MediaSourceParameters ret = new MediaSourceParameters
      {
        Uid = Uid,
        MediaSourceType = MediaSourceType.LiveMediaSource,
        Protocol = Spark.Interop.MediaData.StreamProtocol.Local,
        Url = ClientUid.ToString()
      };

      return ret;
    }

    /// <summary>
    /// Removes this stream.
    /// </summary>
    /// <returns>Returns true if the stream is successfully removed; otherwise, false</returns>
    public override bool Remove()
    {
      bool removed = base.Remove();
      if (removed)
      {
        this.recordedStreamsLock.EnterReadLock();
        try
        {
          this.recordedStreams.ForEach(ls => ls.RemoveSourceStreamEntity(this));
        }
        finally
        {
          this.recordedStreamsLock.ExitReadLock();
        }
      }

      return removed;
    }

    /// <summary>
    /// Refreshes the inner resource references.
    /// </summary>
    internal override void RefreshInnerResourceReferences()
    {
      this.UpdateRecordedStreamsAndRecordedStreamsSourceEntities();
    }

    /// <summary>
    /// Updates the recorded streams.
    /// </summary>
    internal void UpdateRecordedStreams()
    {
      if (this.disposed)
      {
        return;
      }

      this.recordedStreamsLock.EnterWriteLock();
      try
      {
        this.recordedStreams.Clear();
        this.recordedStreams.AddRange(client.GetInnerRecordedStreamsFor(Uid));
      }
      finally
      {
        this.recordedStreamsLock.ExitWriteLock();
      }
    }

    /// <summary>
    /// Updates the recorded streams and the recorded streams's source entities.
    /// </summary>
    internal void UpdateRecordedStreamsAndRecordedStreamsSourceEntities()
    {
      if (this.disposed)
      {
        return;
      }

      this.recordedStreamsLock.EnterWriteLock();
      try
      {
        this.recordedStreams.Clear();
        this.recordedStreams.AddRange(client.GetInnerRecordedStreamsFor(Uid));
        this.recordedStreams.ForEach(rs => rs.UpdateSourceStreamEntities());
      }
      finally
      {
        this.recordedStreamsLock.ExitWriteLock();
      }
    }

    /// <summary>
    /// Removes the recorded stream.
    /// </summary>
    /// <param name="recordedStream">The recorded stream.</param>
    /// <returns>Returns true if successfully removed from the collection, otherwise false.</returns>
    internal bool RemoveRecordedStream(RecordedStream recordedStream)
    {
      this.recordedStreamsLock.EnterWriteLock();
      try
      {
        return this.recordedStreams.Remove(recordedStream);
      }
      finally
      {
        this.recordedStreamsLock.ExitWriteLock();
      }
    }

    #endregion Other methods

    #region Method - Dispose

    /// <summary>
    /// Disposes this object or overridden.
    /// </summary>
    /// <param name="disposing">
    /// Pass true when explicit disposing, false otherwise.
    /// </param>
    protected override void Dispose(bool disposing)
    {
      if (!this.disposed)
      {
        if (disposing)
        {
          this.recordedStreams.Clear();
          this.recordedStreamsLock.Dispose();
        }

        this.recordedStreams = null;
        this.recordedStreamsLock = null;
        this.disposed = true;
      }

      base.Dispose(disposing);
    }

    #endregion Method - Dispose
  }
}

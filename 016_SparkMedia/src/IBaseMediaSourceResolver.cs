using System;
using Spark.Interop.MediaData;

namespace Spark.Media
{
    /// <summary>
    /// Hands out media sources by id and acquisition parameters and takes them back.
    /// </summary>
    public interface IBaseMediaSourceResolver
    {
        /// <summary>
        /// Returns a media source shared by everyone who resolves the same id.
        /// </summary>
        IBaseMediaSource Resolve(Guid id, AcquisitionParameters parameters);

        /// <summary>
        /// Returns a new media source that only the caller uses.
        /// </summary>
        IBaseMediaSource ResolveTransient(Guid id, AcquisitionParameters parameters);

        void Release(IBaseMediaSource mediaSource);
    }
}

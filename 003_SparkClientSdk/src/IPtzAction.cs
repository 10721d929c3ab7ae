/*
 * Describes a PTZ action resource that points a target resource at either a preset or a tour,
 * chosen by an index.
 */
using System;
using System.ComponentModel;

namespace Spark.Client.Sdk
{
    public enum PtzActionType
    {
        [Description("target")]
        Preset,
        [Description("tour")]
        Tour
    }

    public interface IPtzAction : IAction, IResource
    {
        Guid TargetResource { get; set; }

        PtzActionType PtzActionType { get; set; }

        /// <summary>
        /// The index here is a signed long, while IPtzPreset.Index and IPtzTour.Index are uint, so
        /// converting between them needs a range check.
        /// </summary>
        long Index { get; set; }
    }
}

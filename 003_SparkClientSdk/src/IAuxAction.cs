/*
 * An AUX action that holds a target resource uid and a desired status.
 */
using System;

namespace Spark.Client.Sdk
{
	public interface IAuxAction : IAction
	{
		bool Status { get; set; }

		Guid TargetResource { get; set; }
	}
}

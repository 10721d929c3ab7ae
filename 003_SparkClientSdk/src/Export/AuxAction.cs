using log4net;
using System;
using System.Linq.Expressions;

using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
	[ResourceType("auxaction")]
	internal class AuxAction : Resource, IAuxAction
	{
		public AuxAction(ResourcesFactory resourcesFactory)
			: base(resourcesFactory)
		{
		}

		#region IAction Properties

		#region IAuxAction Properties

		/// <summary>
		/// Gets the action attribute '<c>status</c>' that indicate's the action status.
		/// </summary>
		[ElementName("status")]
		public Boolean Status
		{
			get
			{
				return GetElementValue(() => Status, String.Empty).ToSdkBool();
			}
			set
			{
				SetElementValue(() => Status, value.ToSdkString());
			}
		}

		#endregion

		#region ICameraAction Properties

		/// <summary>
		/// Gets the action attribute '<c>target_resource</c>' that indicates which camera resource triggers it.
		/// </summary>
		[ElementName("target_resource")]
		public Guid TargetResource
		{
			get
			{
				return GetElementValue(() => TargetResource, String.Empty).ToSdkGuid();
			}
			set
			{
				SetElementValue(() => TargetResource, value.ToSdkString());
			}
		}

		#endregion

		#endregion
	}
}

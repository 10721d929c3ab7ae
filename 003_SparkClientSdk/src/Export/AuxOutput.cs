using log4net;
using System;
using System.Threading.Tasks;
using System.Linq.Expressions;

using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
	[ResourceType("auxoutput")]
	internal class AuxOutput : Aux, IAuxOutput
	{
		public AuxOutput(ResourcesFactory resourcesFactory)
			: base(resourcesFactory)
		{
		}

		#region IAux Properties

		/// <summary>
		/// Gets the AUX module attribute '<c>activatePrivilege</c>' value that indicates
		/// whether the privilege to SetActive is acquired or not.
		/// </summary>
		[ElementName("activate")]
		public Boolean IsSetActivePrivilegeAcquired
		{
			get
			{
				return true;
			}
		}

		#endregion

		#region IAuxOutput Events

		/// <summary>
		/// Event that reports that privilege '<see cref="IsSetActivePrivilegeAcquired"/>' has changed.
		/// </summary>
		public event PrivilegeChangedEventHandler OnSetActivePrivilegeChanged;

		/// <summary>
		/// Method that fires event <see cref="OnSetActivePrivilegeChanged"/>.
		/// </summary>
		/// <param name="e">Instance <see cref="PrivilegeChangedEventArgs"/></param>
		internal override void FireOnPrivilegeChanged(PrivilegeChangedEventArgs e)
		{
			if (e.Privilege.IsNamed(() => IsSetActivePrivilegeAcquired))
			{
				if (OnSetActivePrivilegeChanged != null)
					OnSetActivePrivilegeChanged(this, e);
			}

			base.FireOnPrivilegeChanged(e);
		}

		#endregion

		#region IAuxOutput Members

		public Task<CommandResult> SetActive(Boolean isActive)
		{
			throw new InvalidOperationException();
		}

		#endregion
	}
}

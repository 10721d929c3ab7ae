/*
 * Represents an auxiliary output that can be switched on or off. SetActive sends a SetAuxStatus
 * packet with the output's Uid. Changes to the activate privilege are raised through their own
 * event before reaching the base handler.
 */
using System.Linq.Expressions;
using System.Threading.Tasks;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Protocol.Factories;
using Spark.Protocol.Interop.Packets.Auxes;

namespace Spark.Client.Sdk.Protocol
{
    [ResourceType("auxoutput")]
    internal class AuxOutput : Aux, IAuxOutput
    {
        #region Constructors

        public AuxOutput(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        #endregion
        
        #region Privileges

        [ElementName("activate")]
        public bool IsSetActivePrivilegeAcquired
        {
            get { return true; }
        }

        #endregion

        #region Privilege Changed Handling

        public event PrivilegeChangedEventHandler OnSetActivePrivilegeChanged;

        /// <summary>
        /// Only the activate privilege triggers OnSetActivePrivilegeChanged. Every change, matching
        /// or not, still goes to the base.
        /// </summary>
        internal override void FireOnPrivilegeChanged(PrivilegeChangedEventArgs e)
        {
            if (e.Privilege.IsNamed(() => IsSetActivePrivilegeAcquired))
                OnSetActivePrivilegeChanged?.Invoke(this, e);
            base.FireOnPrivilegeChanged(e);
        }

        #endregion

        #region Privileged Tasks

        /// <summary>
        /// A missing answer becomes CommandResult.NoAnswer carrying the sent command; otherwise
        /// FromAnswer converts the answer's Result.
        /// </summary>
        public Task<CommandResult> SetActive(bool isActive)
        {
            return PacketsManager.SendPacket(client, () => new SetAuxStatus(Uid, isActive),
                result => result.PacketAnswer == null
                    ? CommandResult.NoAnswer(result.CommandSent)
                    : CommandResult.FromAnswer(result.PacketAnswer.Result));
        }

        #endregion

    }
}

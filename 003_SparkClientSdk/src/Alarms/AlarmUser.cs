/*
 * Pairs a user uid with its stored name and, for a non-empty uid, resolves the live user through
 * the client SDK.
 */
using System;
using System.Collections.Generic;

namespace Spark.Client.Sdk.Alarms
{
    internal class AlarmUser : IAlarmUser
    {
        public Guid Uid { get; }
        public string UserName { get; }
        public IUser User { get; }

        public AlarmUser(IClientSdk clientSdk, KeyValuePair<Guid, string> alarmUser)
        {
            Uid = alarmUser.Key;
            UserName = alarmUser.Value;
            if (Uid != Guid.Empty)
                User = clientSdk.GetResource<IUser>(Uid);
        }
    }

}

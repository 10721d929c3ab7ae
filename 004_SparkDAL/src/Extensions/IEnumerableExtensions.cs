/*
 * Tests membership by id in sequences of grants, groups and users: each returns true when any
 * element has the same GrantId, GroupId or UserId as the given item, so a different instance with
 * an equal id counts as contained.
 */
using System.Collections.Generic;
using System.Linq;
using Spark.DAL.ObjectModel;

namespace Spark.DAL.Extensions
{
    public static class IEnumerableExtensions
    {
        public static bool ContainsGrant<T>(this IEnumerable<T> list, T grant) where T : Grant
        {
            return list.Any(g => g.GrantId == grant.GrantId);
        }
        public static bool ContainsGroup<T>(this IEnumerable<T> list, T group) where T : Group
        {
            return list.Any(g => g.GroupId == group.GroupId);
        }
        public static bool ContainsUser<T>(this IEnumerable<T> list, T user) where T : User
        {
            return list.Any(u => u.UserId == user.UserId);
        }
    }
}

/*
 * Checks a privilege's Name against the text ExpressionExtensions.GetMemberName produces from a
 * property expression, using case-sensitive ordinal string equality.
 */
using System;
using System.Linq.Expressions;

namespace Spark.Client.Sdk.Extensions
{
    internal static class PrivilegeExtensions
    {
        public static bool IsNamed<T>(this IPrivilege privilege, Expression<Func<T>> property)
        {
            return (privilege.Name == ExpressionExtensions.GetMemberName<T>(property));
        }
    }
}

/*
 * The same check as PrivilegeExtensions.IsNamed, but for IStatus: Name must equal the expression's
 * member name, compared case-sensitively.
 */
using System;
using System.Linq.Expressions;

namespace Spark.Client.Sdk.Extensions
{
    internal static class StatusExtensions
    {
        public static bool IsNamed<T>(this IStatus status, Expression<Func<T>> property)
        {
            return (status.Name == ExpressionExtensions.GetMemberName<T>(property));
        }
    }
}

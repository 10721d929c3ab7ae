/*
 * Name of the member a property expression points at: its [ElementName] when it has one (element,
 * status and privilege names of the protocol model), else the member's own name.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using Spark.Client.Sdk.Attributes;

namespace Spark.Client.Sdk.Extensions
{
    internal static class ExpressionExtensions
    {
        public static string GetMemberName<T>(this Expression<Func<T>> property)
        {
            if (property == null)
                throw new ArgumentNullException("property");

            var body = property.Body;
            if (body is UnaryExpression unary)
                body = unary.Operand;

            var memberExpression = body as MemberExpression;
            if (memberExpression == null)
                throw new ArgumentException("The expression does not point at a member.", "property");

            var member = memberExpression.Member;
            var elementName = (ElementNameAttribute)Attribute.GetCustomAttribute(member, typeof(ElementNameAttribute), true);
            if (elementName == null && memberExpression.Expression != null && member.DeclaringType != memberExpression.Expression.Type)
            {
                // the [ElementName] of an override sits on the most derived declaration
                foreach (var derived in memberExpression.Expression.Type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (derived.Name == member.Name && elementName == null)
                        elementName = (ElementNameAttribute)Attribute.GetCustomAttribute(derived, typeof(ElementNameAttribute), true);
                }
            }

            return elementName != null ? elementName.Name : member.Name;
        }
    }
}

using System;
using System.Collections.Generic;
using Castle.DynamicProxy;

namespace Spark.Tests.UserControls
{
    /// <summary>Test fakes: an interface whose members answer from a table (member name → value); the others return their default.</summary>
    internal static class Fakes
    {
        private class Answers : IInterceptor
        {
            private readonly Dictionary<string, Func<object[], object>> answers;
            public Answers(Dictionary<string, Func<object[], object>> answers) { this.answers = answers; }
            public void Intercept(IInvocation invocation)
            {
                Func<object[], object> answer;
                if (this.answers.TryGetValue(invocation.Method.Name, out answer))
                    invocation.ReturnValue = answer(invocation.Arguments);
                else if (invocation.Method.ReturnType.IsValueType && invocation.Method.ReturnType != typeof(void))
                    invocation.ReturnValue = Activator.CreateInstance(invocation.Method.ReturnType);
            }
        }

        private static readonly ProxyGenerator proxies = new ProxyGenerator();

        public static T Fake<T>(Dictionary<string, Func<object[], object>> answers) where T : class
        {
            return proxies.CreateInterfaceProxyWithoutTarget<T>(new Answers(answers));
        }
    }
}

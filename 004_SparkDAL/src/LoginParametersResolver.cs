/*
 * Gets container-built objects for a requested type, after checking that the type implements
 * ICanBeResolvedByLoginParametersResolver. The generic method forwards to the Type-based one and
 * casts the result.
 */
using System;
using System.Linq;
using Castle.Windsor;

namespace Spark.DAL
{    
    /// <summary>
    /// Class that resolves implementations of <see cref="ICanBeResolvedByLoginParametersResolver"/>
    /// </summary>
    public class LoginParametersResolver : ILoginParametersResolver
    {
        #region properties

        private readonly IWindsorContainer container;
        #endregion

        #region constructor
        public LoginParametersResolver(IWindsorContainer container)
        {
            this.container = container;
        }

        #endregion

        /// <summary>
        /// Get a custom implementations fo <see cref="ICanBeResolvedByLoginParametersResolver"/> providing an instance
        /// of <see cref="LoginParameters"/> that stores your custom <see cref="ICanBeResolvedByLoginParametersResolver"/> object 
        /// login parameters.
        /// </summary>
        /// <typeparam name="T">The type of <see cref="ICanBeResolvedByLoginParametersResolver"/> instance to return.</typeparam>                       
        /// <returns>an instance of <see cref="ICanBeResolvedByLoginParametersResolver"/></returns>
        public T GetLoginParameters<T>() where T : ICanBeResolvedByLoginParametersResolver
        {
            // The constraint already limits T, so the check in the other overload matters mainly
            // for callers that pass a Type. Passing the interface itself as T still fails that
            // check.
            return (T)this.GetLoginParameters(typeof(T));
        }

        public object GetLoginParameters(Type loginParametersType)
        {
            // GetInterfaces also lists inherited interfaces, so indirect implementations pass. An
            // interface type does not list itself, so passing
            // ICanBeResolvedByLoginParametersResolver throws.
            if (!loginParametersType.GetInterfaces().Any(t => t == typeof(ICanBeResolvedByLoginParametersResolver)))
            {
                throw new ArgumentException(string.Format("Type {0} does not implement {1} interface.", loginParametersType.ToString(), typeof(ICanBeResolvedByLoginParametersResolver).ToString()), "loginParametersType");   
            }

            // Resolution errors from the container propagate unchanged.
            return this.container.Resolve(loginParametersType) as ICanBeResolvedByLoginParametersResolver;
        }
    }
}

/*
 * Gets view model initialization parameter objects from a Windsor container and hands them back to
 * it. Only types that implement ICanBeResolvedByInitializeParametersResolver are accepted. The
 * generic overload goes through the Type overload and casts the result, and Release passes objects
 * on to the container's Release.
 */
using System;
using System.Linq;
using Castle.MicroKernel;
using Castle.Windsor;

namespace Spark.UserControls.Presentation.InitializeParameters.InitializeParametersResolver
{
	public class InitializeParametersResolver : IInitializeParametersResolver
	{
		private readonly IWindsorContainer container;

		public InitializeParametersResolver(IWindsorContainer container)
		{
			this.container = container;
		}

		public object GetInitializeParameters(Type initializeParametersType)
		{
			// The interface check runs before resolving, so a wrong type throws ArgumentException
			// without reaching the container.
			if (!initializeParametersType.GetInterfaces().Any(t => t == typeof(ICanBeResolvedByInitializeParametersResolver)))
			{
				throw new ArgumentException(string.Format("Type {0} does not implement {1} interface.", initializeParametersType.ToString(), typeof(ICanBeResolvedByInitializeParametersResolver).ToString()), "initializeParametersType");
			}

			// The as cast gives null when the resolved object does not implement the interface.
			return container.Resolve(initializeParametersType) as ICanBeResolvedByInitializeParametersResolver;
		}

		public T GetInitializeParameters<T>() where T : ICanBeResolvedByInitializeParametersResolver
		{
			return (T)GetInitializeParameters(typeof(T));
		}

		public void Release(object initializeParameters)
		{
			// A null value passes straight to the container's Release; only non-null objects of
			// other types are rejected.
			if (initializeParameters != null && !(initializeParameters is ICanBeResolvedByInitializeParametersResolver))
			{
				throw new ArgumentException("viewModelinitializeParameters");
			}

			container.Release(initializeParameters);
		}
	}
}

/*
 * Supplies view models by resolving them from a Castle Windsor container, and hands them back to
 * that container when they are released.
 */
using System;
using Castle.Windsor;
using Spark.Utils.MVVM;

namespace Spark.Client.Service
{
    public class CastleViewModelResolver : AbstractViewModelResolver
    {
        private readonly IWindsorContainer container;

        public CastleViewModelResolver(IWindsorContainer container)
        {
            this.container = container;
        }

        protected override object GetViewModelCore(Type viewModelType)
        {
            return container.Resolve(viewModelType);
        }

        /// <summary>
        /// A null view model is skipped, so callers can release null without making a call into the
        /// container.
        /// </summary>
        protected override void ReleaseCore(object viewModel)
        {
            if (viewModel != null)
            {
                container.Release(viewModel);
            }
        }
    }
}

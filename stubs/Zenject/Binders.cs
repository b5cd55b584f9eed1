// Stands in for Zenject's binders, the steps of the Bind chain the installers write: Bind<T>().To<C>(), FromInstance, AsSingle.
using System;

namespace Zenject
{
	public class ScopeConcreteIdArgConditionCopyNonLazyBinder
	{
		readonly DiContainer container;
		protected Type concrete;
		protected object instance;
		protected bool hasInstance;
		bool single;

		internal ScopeConcreteIdArgConditionCopyNonLazyBinder(DiContainer container, Type concrete)
		{
			this.container = container;
			this.concrete = concrete;
		}

		/// <summary>
		/// AsSingle returns nothing here, so the Bind chain ends at this call, while Zenject
		/// returns a further binder.
		/// </summary>
		public void AsSingle() { single = true; }

		internal object Get()
		{
			if (hasInstance) return instance;
			return single ? container.Single(concrete) : container.Instantiate(concrete);
		}
	}

	public class FromBinderNonGeneric : ScopeConcreteIdArgConditionCopyNonLazyBinder
	{
		internal FromBinderNonGeneric(DiContainer container, Type concrete) : base(container, concrete) { }
	}

	public class ConcreteIdBinderGeneric<TContract> : FromBinderNonGeneric
	{
		internal ConcreteIdBinderGeneric(DiContainer container, Type concrete) : base(container, concrete) { }

		public FromBinderNonGeneric To<TConcrete>() where TConcrete : TContract
		{
			concrete = typeof(TConcrete);
			return this;
		}

		public ScopeConcreteIdArgConditionCopyNonLazyBinder FromInstance(TContract value)
		{
			instance = value;
			hasInstance = true;
			return this;
		}
	}
}

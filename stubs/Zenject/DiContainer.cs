// Stands in for Zenject's DiContainer: bindings from contract types to an instance or a concrete type (one shared
// instance with AsSingle, a new one each time otherwise), resolved with constructor, field, property and method injection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Zenject
{
	public class DiContainer
	{
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		readonly Dictionary<Type, List<ScopeConcreteIdArgConditionCopyNonLazyBinder>> bindings = new Dictionary<Type, List<ScopeConcreteIdArgConditionCopyNonLazyBinder>>();
		readonly Dictionary<Type, object> singletons = new Dictionary<Type, object>();

		public DiContainer()
		{
			Bind<DiContainer>().FromInstance(this);
		}

		public ConcreteIdBinderGeneric<TContract> Bind<TContract>()
		{
			return Add(new ConcreteIdBinderGeneric<TContract>(this, typeof(TContract)), typeof(TContract));
		}

		public FromBinderNonGeneric BindInterfacesAndSelfTo<T>()
		{
			return Add(new FromBinderNonGeneric(this, typeof(T)), typeof(T).GetInterfaces().Append(typeof(T)).ToArray());
		}

		T Add<T>(T binder, params Type[] contracts) where T : ScopeConcreteIdArgConditionCopyNonLazyBinder
		{
			foreach (var contract in contracts)
			{
				if (!bindings.TryGetValue(contract, out var list)) bindings[contract] = list = new List<ScopeConcreteIdArgConditionCopyNonLazyBinder>();
				list.Add(binder);
			}
			return binder;
		}

		internal object Resolve(Type contract)
		{
			// This stub throws InvalidOperationException for a missing binding or for several
			// bindings of one contract, while Zenject throws its own ZenjectException.
			if (!bindings.TryGetValue(contract, out var list)) throw new InvalidOperationException("Unable to resolve '" + contract + "'");
			if (list.Count > 1) throw new InvalidOperationException("Found multiple matches when only one was expected for type '" + contract + "'");
			return list[0].Get();
		}

		internal IEnumerable<object> ResolveAll(Type contract)
		{
			return bindings.TryGetValue(contract, out var list) ? list.Select(b => b.Get()).ToArray() : new object[0];
		}

		internal object Single(Type concrete)
		{
			if (!singletons.TryGetValue(concrete, out var instance)) singletons[concrete] = instance = Instantiate(concrete);
			return instance;
		}

		internal object Instantiate(Type concrete)
		{
			var ctors = concrete.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			var ctor = ctors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute))) ?? ctors.Where(c => c.IsPublic).OrderBy(c => c.GetParameters().Length).First();
			var instance = ctor.Invoke(ctor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
			Inject(instance);
			return instance;
		}

		internal void Inject(object instance)
		{
			var chain = new List<Type>();
			for (var t = instance.GetType(); t != null; t = t.BaseType) chain.Insert(0, t);
			foreach (var t in chain)
			{
				foreach (var f in t.GetFields(Members).Where(f => f.IsDefined(typeof(InjectAttribute))))
					f.SetValue(instance, Resolve(f.FieldType));
				foreach (var p in t.GetProperties(Members).Where(p => p.IsDefined(typeof(InjectAttribute))))
					p.SetValue(instance, Resolve(p.PropertyType));
			}
			foreach (var t in chain)
				foreach (var m in t.GetMethods(Members).Where(m => m.IsDefined(typeof(InjectAttribute))))
					m.Invoke(instance, m.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
		}
	}
}

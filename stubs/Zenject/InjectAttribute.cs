// Stands in for Zenject's [Inject]: marks the fields, properties, constructors, methods and parameters the container fills.
using System;

namespace Zenject
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Parameter)]
	public class InjectAttribute : Attribute { }
}
